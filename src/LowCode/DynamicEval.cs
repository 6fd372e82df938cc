using System.Globalization;
using System.Text.Json;
using Volo.Abp.DependencyInjection;

namespace IxvoLio.Abp.LowCode;

/// <summary>
/// Compares as numbers when both sides read as numbers (invariant culture), else as text (ordinal);
/// a field missing from the data reads as empty text. Values may be plain .NET values or JSON
/// elements, as data read back from storage holds them.
/// </summary>
public class DynamicEval : IDynamicEval, ITransientDependency
{
    public bool FilterEval(List<QueryGroup> queryGroups, Dictionary<string, object> data)
    {
        return queryGroups.Any(group => group.Items.All(item =>
            Compare(data.GetValueOrDefault(item.Field), item.Operator, item.Value)));
    }

    private static bool Compare(object left, string @operator, object right)
    {
        var leftText = ToText(left);
        var rightText = ToText(right);
        var order = TryNumber(leftText, out var leftNumber) && TryNumber(rightText, out var rightNumber)
            ? leftNumber.CompareTo(rightNumber)
            : string.CompareOrdinal(leftText, rightText);
        return @operator switch
        {
            "=" => order == 0,
            "!=" => order != 0,
            ">" => order > 0,
            ">=" => order >= 0,
            "<" => order < 0,
            "<=" => order <= 0,
            _ => false
        };
    }

    private static bool TryNumber(string text, out double number)
    {
        return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
    }

    private static string ToText(object value)
    {
        return value switch
        {
            null => string.Empty,
            bool flag => flag ? "true" : "false",
            JsonElement { ValueKind: JsonValueKind.String } element => element.GetString(),
            JsonElement { ValueKind: JsonValueKind.Null } => string.Empty,
            JsonElement element => element.GetRawText(),
            IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString()
        };
    }
}
