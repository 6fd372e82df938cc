/*
 * Shared database settings for the workflow module: the connection string name, table prefix,
 * optional schema and migrations history table name.
 */
namespace IxvoLio.Abp.Workflow;

public static class WorkflowDbProperties
{
    public const string ConnectionStringName = "WorkflowService";
    public static string DbTablePrefix { get; set; } = "Workflow";

    public static string? DbSchema { get; set; } = null;

    public const string MigrationsHistoryTable = "__WorkflowService_Migrations";
}
