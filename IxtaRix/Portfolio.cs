/*
 * Holds one portfolio line: identifiers, exchange, company and sector, plus price, quantity and
 * value figures. All of these are kept as strings, so no numeric parsing or formatting happens
 * here. It also carries a list of Scrip entries.
 */
using System.Collections.Generic;
using IxtaRix;

public class Portfolio
{
    public string isinCode { get; set; }
    public string exchange { get; set; }
    public string companyName { get; set; }
    public string ltp { get; set; }
    public string percentChange { get; set; }
    public string acutalChange { get; set; }
    public string qty { get; set; }
    public string avgPrice { get; set; }
    public string netPrice { get; set; }
    public string buyValue { get; set; }
    public string buyqty { get; set; }
    public string sellValue { get; set; }
    public string sellqty { get; set; }
    public List<Scrip> iScrip { get; set; }
    public string tokenNo { get; set; }
    public string segmentId { get; set; }
    public string sectorName { get; set; }
    public string sectorCode { get; set; }
    public string cmotsCode { get; set; }
    public string PrefToken { get; set; }
    public string PrefMktSegId { get; set; }
}
