/*
 * Result of squaring off a bracket order; dropped is nullable, so it can stay unset.
 */
namespace DaldeRel
{
    public class SqOffBracketOrderResponse
    {

        public bool status;
        public string message;


        public bool? dropped;
    }
}
