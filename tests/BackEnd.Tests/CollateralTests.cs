using System;
using System.Data;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using IxtaRix;
using Xunit;

namespace BackEnd.Tests
{
    // Collateral quantity changes of TRADER1's holdings, sent to the OMS queue (the OMS itself is not rebuilt: the queue only receives)
    public class CollateralTests
    {
        private const string OmsQueue = @"localhost\private$\collateral_oms";
        /// <summary>
        /// Logs TRADER1 in through the order tests' helper to get its OM connection string.
        /// </summary>
        private readonly User user = OrderTests.LoggedIn();

        [Fact]
        public void CollateralChangeReachesTheOmsQueueWithTheQuantityGiven()
        {
            CollateralQtyModification collateral = new CollateralQtyModification();
            // Single fails unless TRADER1 holds exactly one INFY row.
            DataRow drHolding = collateral.GetODINDPDetails("TRADER1", "GRP1", user.UserInfo.OMConString).Rows.Cast<DataRow>().Single(dr => dr["sSymbol"].ToString() == "INFY");
            Assert.Equal("PGDEALER", collateral.GetPGDealerID(DaldeRel.GenericConfigManager.WEBADMIN_CONN_STRING, "127.0.0.1"));

            collateral.ManagerId = "MGR1";
            collateral.AlphaChar = "2AA";
            collateral.TimeStamp1 = "";
            collateral.ErrorString = "";
            collateral.Indicator = "B";
            collateral.DealerCode = "D00002";
            collateral.DealerId = "TRADER1";
            collateral.GroupId = "GRP1";
            collateral.ISIN = drHolding["sISINCode"].ToString();
            collateral.BenificiaryId = drHolding["sBeneficiaryId"].ToString();
            collateral.InitiatorId = "TRADER1";
            collateral.InitiatorCode = "1";
            collateral.MsgCode = 2041;
            collateral.IsNSECollChange = true;
            collateral.NSENewCollQty = 25;
            Assert.True(collateral.SendDataToOMS(OmsQueue, "10.0.0.5"));

            // the queue writer's binary formatter serialises the request
            byte[] body = (byte[])new BinaryFormatter().Deserialize(new MemoryStream(Site.Receive(OmsQueue, "")));
            // a 10.x manager's request: 1251 bytes; the manager, the NSE bucket (6), the message code, the dealer, the ISIN and the quantity
            Assert.Equal(1251, body.Length);
            // The manager id is padded with NUL bytes to 50.
            Assert.Equal("MGR1", Encoding.ASCII.GetString(body, 0, 50).TrimEnd('\0'));
            // Only the low byte of the Int64 at offset 50 holds the bucket.
            Assert.Equal(6, BitConverter.ToInt64(body, 50) & 0xFF);
            Assert.Equal(30007, BitConverter.ToInt16(body, 57));
            Assert.Equal("D00002", Encoding.ASCII.GetString(body, 104, 6));
            // The ISIN comes from the holding row read above.
            Assert.Equal("INE009A01021", Encoding.ASCII.GetString(body, 142, 12));
            // The quantity matches NSENewCollQty.
            Assert.Equal(25, BitConverter.ToInt32(body, 180));
        }
    }
}
