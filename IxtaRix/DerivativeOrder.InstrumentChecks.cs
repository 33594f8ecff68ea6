namespace IxtaRix
{
    /// <summary>
    /// The instrument checks that each kind of derivative order adds; "0|" means valid, as the default commodity check answers.
    /// </summary>
    public abstract partial class DerivativeOrder
    {
        /// <summary>
        /// Subclasses override these, and any result must start with a status digit followed by
        /// '|'.
        /// </summary>
        protected virtual string IsValidIDXSTKOrder()
        {
            return "0|";
        }

        protected virtual string IsValidCurrencyOrder()
        {
            return "0|";
        }
    }
}
