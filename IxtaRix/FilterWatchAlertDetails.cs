/*
 * Plain data holder for one filter watch alert condition and its query inputs.
 */
namespace IxtaRix
{
    public class FilterWatchAlertDetails
    {
        public int ConditionProperty1;
        public int Operator;
        public int ConditionProperty2;
        public string[] QueryInputs;
        public int AppendOperator;
    }
}
