namespace IxvoLio.Abp.LowCode;

/// <summary>
/// A group of conditions that holds when all its items hold.
/// </summary>
public class QueryGroup
{
    public List<QueryItem> Items { get; set; } = [];
}
