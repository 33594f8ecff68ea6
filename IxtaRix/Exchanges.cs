namespace IxtaRix
{
    // Exchanges whose orders take the generic checks of Exchange, with no instrument-specific rules.
    public class DSE : Exchange
    {
    }

    public class DGCX : Exchange
    {
    }

    public class DFM : Exchange
    {
    }

    public class ICEX : Exchange
    {
    }

    // Options take the generic derivative order checks.
    public class OptionOrder : DerivativeOrder
    {
    }
}
