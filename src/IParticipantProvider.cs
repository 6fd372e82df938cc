using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxvoLio.Abp.Workflow;

namespace IxvoLio.Abp.Workflow
{
    /// <summary>
    /// 参与者解析提供者接口 — 由宿主实现
    /// 领域层只依赖此接口，不依赖任何具体的组织/角色服务
    /// </summary>
    public interface IParticipantProvider
    {
        /// <summary>获取参与者显示名称列表（用于页首"我办理的"展示）</summary>
        Task<List<string>> GetParticipantDisplayNamesAsync(WorkflowParticipant participant);

        /// <summary>获取参与者对应的用户ID列表</summary>
        Task<List<Guid>> GetParticipantUsersAsync(WorkflowParticipant participant, Instance instance);

        /// <summary>按角色获取用户列表</summary>
        Task<List<Guid>> GetUsersByRoleAsync(Guid roleId);

        /// <summary>按组织获取负责人ID</summary>
        Task<Guid?> GetOuLeaderAsync(Guid ouId);

        /// <summary>按组织获取联系人ID</summary>
        Task<Guid?> GetOuSecretaryAsync(Guid ouId);

        /// <summary>获取指定用户的上级领导列表</summary>
        Task<List<Guid>> GetLeaderAsync(Guid userId, int layerIndex = 1);

        /// <summary>获取用户所属组织的负责人</summary>
        Task<Guid?> GetUserOuLeaderAsync(Guid userId);

        /// <summary>获取用户所属组织的联系人</summary>
        Task<Guid?> GetUserOuSecretaryAsync(Guid userId);
    }
}
