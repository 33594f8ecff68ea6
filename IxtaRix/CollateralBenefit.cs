/*
 * Holds eight string properties for one scrip's collateral figures; quantities, price, haircut and
 * value all stay text, so any arithmetic needs parsing first.
 */
namespace IxtaRix
{
    public class CollateralBenefit
    {
        public string ScripName { get; set; }
        public string ISIN { get; set; }
        public string DPCollateralQty { get; set; }
        public string POOLCollateralQty { get; set; }
        public string SARCollateralQty { get; set; }
        public string CollateralPrice { get; set; }
        public string AvgHairCut { get; set; }
        public string CollateralValue { get; set; }
        

        public CollateralBenefit()
        {

        }
    }
}
