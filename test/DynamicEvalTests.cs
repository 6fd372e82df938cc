/*
 * Checks how conditions on lines choose a route. The first test starts instances with different
 * amounts and confirms which step opens. The second calls FilterEval directly, once on the raw
 * input dictionary and once on a copy round-tripped through System.Text.Json, whose values come
 * back as JsonElement. Condition builds the JSON for a single-item condition that both tests pass
 * in.
 */
using System.Text.Json;
using IxvoLio.Abp.LowCode;
using Volo.Abp.Json;

namespace IxvoLio.Abp.Workflow.Tests;

public class DynamicEvalTests : WorkflowTestBase
{
    [Fact]
    public async Task StartInstance_follows_only_the_lines_whose_condition_holds_for_the_inputs()
    {
        var definition = await SaveDefinitionAsync("route",
            [Step("Start"), Step("Big", SignType.JointlySign, U1), Step("Small", SignType.JointlySign, U2), Step("End")],
            Line("Start", "Big", Condition("amount", ">", 1000)), Line("Start", "Small", Condition("amount", "<=", 1000)),
            Line("Big", "End"), Line("Small", "End"));

        // 5000 meets "> 1000", so only Big opens; 10 meets "<= 1000", so only Small opens.
        foreach (var (amount, expected) in new[] { (5000, "Big"), (10, "Small") })
        {
            var instance = await Get<IWorkflowManage>().StartInstanceAsync(definition.Id, U1, new Dictionary<string, object> { ["amount"] = amount });
            // Assert.Single fails if both lines from Start were followed, or neither was.
            var pointer = Assert.Single((await LoadInstanceAsync(instance.Id)).ExecutionPointers);
            Assert.Equal(expected, definition.Steps.Single(s => s.Id == pointer.StepId).Code);
        }
    }

    [Fact]
    public void FilterEval_compares_numbers_as_numbers_else_as_text_and_holds_when_any_group_holds()
    {
        var inputs = new Dictionary<string, object> { ["amount"] = 1500, ["dept"] = "sales", ["urgent"] = true };
        // Deserializing to object turns every value into a JsonElement, so each comparison is also
        // tried on that form.
        var stored = JsonSerializer.Deserialize<Dictionary<string, object>>(JsonSerializer.Serialize(inputs));
        foreach (var data in new[] { inputs, stored })
        {
            bool Holds(string condition) => Get<IDynamicEval>().FilterEval(Get<IJsonSerializer>().Deserialize<List<QueryGroup>>(condition), data);

            Assert.True(Holds(Condition("amount", "=", 1500)) && Holds(Condition("amount", "!=", 1499)) && Holds(Condition("amount", ">", 1000))
                        && Holds(Condition("amount", ">=", 1500)) && Holds(Condition("amount", "<", 10000)) && Holds(Condition("amount", "<=", 1500)));
            // The text "1500" counts as equal to the number 1500, so "!=" fails here.
            Assert.False(Holds(Condition("amount", "<", 1000)) || Holds(Condition("amount", "!=", "1500")) || Holds(Condition("amount", ">", 1500)));
            // "!=" "Sales" holds because text is compared with case. "sales" is not a number, so
            // "> 1000" falls back to text, where "sales" sorts after "1000".
            Assert.True(Holds(Condition("dept", "=", "sales")) && Holds(Condition("dept", "!=", "Sales")) && Holds(Condition("dept", ">", 1000)));
            // A missing field acts as empty text, so it equals "" but not 0.
            Assert.True(Holds(Condition("urgent", "=", true)) && Holds(Condition("missing", "=", "")));
            Assert.False(Holds(Condition("missing", "=", 0)));
            // The first group fails because dept is "sales", not "hr". The second holds on urgent,
            // and one group holding is enough.
            Assert.True(Holds("""[{"items":[{"field":"amount","operator":">","value":1000},{"field":"dept","operator":"=","value":"hr"}]},{"items":[{"field":"urgent","operator":"=","value":true}]}]"""));
            // The same group on its own fails although amount > 1000 holds, so every item in a
            // group must hold.
            Assert.False(Holds("""[{"items":[{"field":"amount","operator":">","value":1000},{"field":"dept","operator":"=","value":"hr"}]}]"""));
        }
    }

    /// <summary>
    /// Produces one group with one item. The @ prefix is not part of the name, so the properties
    /// serialize as field, operator and value, the same shape as the literal JSON above.
    /// </summary>
    private static string Condition(string field, string @operator, object value) =>
        JsonSerializer.Serialize(new[] { new { items = new[] { new { field, @operator, value } } } });
}
