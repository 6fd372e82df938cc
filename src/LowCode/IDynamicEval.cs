namespace IxvoLio.Abp.LowCode;

public interface IDynamicEval
{
    /// <summary>
    /// Holds when any of the groups holds for the data.
    /// </summary>
    bool FilterEval(List<QueryGroup> queryGroups, Dictionary<string, object> data);
}
