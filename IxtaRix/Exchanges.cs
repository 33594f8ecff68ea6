namespace IxtaRix
{
    // Exchanges that take the checks of the exchange class that trades the same instruments:
    // DSE and DFM equities as ADX, DGCX currency, index and commodity derivatives as BFX, ICEX commodity futures as MCX.
    public class DSE : ADX
    {
    }

    public class DGCX : BFX
    {
    }

    public class DFM : ADX
    {
    }

    public class ICEX : MCX
    {
    }

    // Options take the generic derivative order checks.
    public class OptionOrder : DerivativeOrder
    {
    }
}
