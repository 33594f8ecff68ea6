namespace IxtaRix
{
    /// <summary>
    /// The instrument checks that each kind of derivative order adds; an empty answer means valid.
    /// </summary>
    public abstract partial class DerivativeOrder
    {
        protected virtual string IsValidIDXSTKOrder()
        {
            return string.Empty;
        }

        protected virtual string IsValidCurrencyOrder()
        {
            return string.Empty;
        }
    }
}
