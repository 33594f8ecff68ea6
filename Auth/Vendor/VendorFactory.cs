/*
 * Maps a vendor name, ignoring case and surrounding spaces, to a new IVendor, or null when
 * unrecognised.
 */
using System;

namespace VendorFactory
{
    public class VendorFactory
    {
        public static Vendor.IVendor GetVendor(string vendorName) 
        {
            Vendor.IVendor retVendor = null;
            // A null name throws here; " atom " becomes "ATOM".
            string strVendor = vendorName.ToUpper().Trim();
            switch (strVendor)
            {
                case "VERISIGN" :
                    retVendor = new Verisign.Verisign();
                    break;
                case "ATOM" :
                    retVendor = new Atom.Atom();
                    break;
                // PTN also yields a Verisign instance.
                case "PTN" :
                    retVendor = new Verisign.Verisign();
                    break;
                default:
                    break;
            }
            return retVendor;
        }
    }
}
