namespace IxvoLio.Abp.LowCode;

/// <summary>
/// One condition: the data's Field compared with Value by Operator (= != &gt; &gt;= &lt; &lt;=).
/// </summary>
public class QueryItem
{
    public string Field { get; set; }

    public string Operator { get; set; }

    public object Value { get; set; }
}
