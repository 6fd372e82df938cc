/*
 * Maps the six workflow entities to tables named with the module's prefix and schema. Dictionary
 * and participant properties are stored as JSON text, and the in-memory graph links are left out
 * of the model.
 */
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace IxvoLio.Abp.Workflow.EntityFrameworkCore;

/// <summary>
/// The workflow module's tables. The host picks the database provider, with the connection string
/// named WorkflowDbProperties.ConnectionStringName. Step.Parents and Children, and Line.SourceStep
/// and TargetStep, are links built in memory, not columns.
/// </summary>
public class WorkflowDbContext(DbContextOptions<WorkflowDbContext> options) : DbContext(options)
{
    public DbSet<Definition> Definitions { get; set; }
    public DbSet<Step> Steps { get; set; }
    public DbSet<Line> Lines { get; set; }
    public DbSet<Instance> Instances { get; set; }
    public DbSet<ExecutionPointer> ExecutionPointers { get; set; }
    public DbSet<ExecutionPointerItem> ExecutionPointerItems { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);
        modelBuilder.Entity<Definition>(b =>
        {
            b.ToTable(WorkflowDbProperties.DbTablePrefix + "Definitions", WorkflowDbProperties.DbSchema);
            // The dictionary goes to one text column. Read back, its values are JsonElement
            // instances rather than the .NET values saved.
            AsJson(b.Property(p => p.ExtraProperties));
        });
        modelBuilder.Entity<Step>(b =>
        {
            b.ToTable(WorkflowDbProperties.DbTablePrefix + "Steps", WorkflowDbProperties.DbSchema);
            // The whole participant, with SignType, PassPercentage and Users, is stored in one
            // column. With default options SignType is written as a number.
            AsJson(b.Property(p => p.Participant));
            // Left out of the model, so EF does not try to map these links as relationships.
            b.Ignore(p => p.Parents);
            b.Ignore(p => p.Children);
        });
        modelBuilder.Entity<Line>(b =>
        {
            b.ToTable(WorkflowDbProperties.DbTablePrefix + "Lines", WorkflowDbProperties.DbSchema);
            b.Ignore(p => p.SourceStep);
            b.Ignore(p => p.TargetStep);
        });
        modelBuilder.Entity<Instance>(b =>
        {
            b.ToTable(WorkflowDbProperties.DbTablePrefix + "Instances", WorkflowDbProperties.DbSchema);
            AsJson(b.Property(p => p.ExtraProperties));
        });
        modelBuilder.Entity<ExecutionPointer>(b =>
            b.ToTable(WorkflowDbProperties.DbTablePrefix + "ExecutionPointers", WorkflowDbProperties.DbSchema));
        modelBuilder.Entity<ExecutionPointerItem>(b =>
            b.ToTable(WorkflowDbProperties.DbTablePrefix + "ExecutionPointerItems", WorkflowDbProperties.DbSchema));
    }

    private static void AsJson<T>(PropertyBuilder<T> property)
    {
        property.HasConversion(
            value => JsonSerializer.Serialize(value, (JsonSerializerOptions)null),
            json => JsonSerializer.Deserialize<T>(json, (JsonSerializerOptions)null));
    }
}
