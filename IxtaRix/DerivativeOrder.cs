/*
 * Checks a derivative order before it is sent on. The class is abstract and partial: it keeps the
 * order's fields as settable properties, and IsValidOrder tests them against the exchange, segment
 * and instrument of the attached Scrip. IsValidOrder runs its common checks in sequence,
 * collecting failure messages (mostly pipe-terminated) and clearing a shared validity flag. It
 * then calls a segment-specific validator chosen by instrument id and merges that validator's
 * coded reply with its own findings into a string that starts with 0 on success or 1 on failure.
 * CheckProductType and CheckValidity supply fixed-list membership tests, and IsValidCommodityOrder
 * is a virtual hook that passes by default.
 */
using System;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using DaldeRel;
using System.Collections;
using FT.Constant;
using System.Text;
using IxtaRix.DAO;
using IxtaRix.AccountHandling;

namespace IxtaRix
{
	public  abstract partial class DerivativeOrder:IOrder
	{

		#region "derivative Order Variables"

		private string strAmoId;
		private string strDays;
		private int intDiscQty;
		private string strExchangeOrderId;
		private string strGatewayOrderId;
		private string strMarketStatus;
		private int intOrderReqType;
		private string strOrderSide;
		private string strOrderTime;
		private string strOrderType;
		private string strPrice;
		private string strProductType;
		private string strProtPercentage;
		private int intQuantity;
		/// <summary>
		/// The instrument this order is for; IsValidOrder dereferences it throughout, so it must be
		/// set before validation.
		/// </summary>
		private Scrip objScrip;
		private string strTriggPrice;
		private string strValidity;
		private int intClientOrderId;
		private string strParticipantID;
		private string strNSESPOSMarketStatus;
		private string strDualLUT;
		private string strSORID;
		private bool bIsSOR;
        /// <summary>
        /// Starts false; no check in IsValidOrder reads it.
        /// </summary>
        private bool bisBulkOrder = false;
        private string strBasePrice;
		private string strExpiryValue;
		private string strStrikeValue;
		private string strMP_MFFLAG;   //Modified and cancel
		private string strMP_ProtPerc; //Modified and cancel
		private string strSPOSFlag;
		private string strCOL;
        private double strMCXSXEQDisclosedQtyPerc;
        private double strMCXSXFAODisclosedQtyPerc;
        #endregion

        #region "Properties"

        public bool IsForBulkOrder
        {
            get { return bisBulkOrder; }
            set { bisBulkOrder = value; }
        }

        /// <summary>
        /// IsValidOrder accepts only 1, 2 or 3 here, and for 2 or 3 it also requires gateway and
        /// exchange order ids.
        /// </summary>
        public int OrderRequestType
		{
			get{return this.intOrderReqType;}
			set{this.intOrderReqType=value;}
		}

		public int ClientOrderId
		{
			get{return this.intClientOrderId;}
			set{this.intClientOrderId=value;}
		}

		public string OrderSide
		{
			get{return this.strOrderSide;}
			set{this.strOrderSide=value;}
		}

		public string OrderType
		{
			get{return this.strOrderType;}
			set{this.strOrderType=value;}
		}

		public int Quantity
		{
			get{return this.intQuantity;}
			set{this.intQuantity=value;}
		}

		public string ProtPercentage
		{
			get{return this.strProtPercentage;}
			set{this.strProtPercentage=value;}
		}

		public string Price
		{
			get{return this.strPrice;}
			set{this.strPrice=value;}
		}

		public string TriggerPrice
		{
			get{return this.strTriggPrice;}
			set{this.strTriggPrice=value;}
		}

		public string ProductType
		{
			get{return this.strProductType;}
			set{this.strProductType=value;}
		}

		public string Validity
		{
			get{return this.strValidity;}
			set{this.strValidity=value;}
		}

		/// <summary>
		/// Only meaningful with GTD validity, where IsValidOrder parses it with int.Parse.
		/// </summary>
		public string Days
		{
			get{return this.strDays;}
			set{this.strDays=value;}
		}

		public Scrip ScripDetails
		{
			get{return this.objScrip;}
			set{this.objScrip=value;}
		}

		public int DisclosedQty
		{
			get{return this.intDiscQty;}
			set{this.intDiscQty=value;}
		}

		public string OrderTime
		{
			get{return this.strOrderTime;}
			set{this.strOrderTime=value;}
		}

		public string GatewayOrderId
		{
			get{return this.strGatewayOrderId;}
			set{this.strGatewayOrderId=value;}
		}

		public string ExchangeOrderId
		{
			get{return this.strExchangeOrderId;}
			set{this.strExchangeOrderId=value;}
		}

		public string AMOId
		{
			get{return this.strAmoId;}
			set{this.strAmoId=value;}
		}

		public string MarketStatus
		{
			get{return this.strMarketStatus;}
			set{this.strMarketStatus=value;}
		}

		public string ParticipantID
		{
			get{return this.strParticipantID;}
			set{this.strParticipantID=value;}
		}

		public string NSESPOSMarketStatus
		{
			get{return this.strNSESPOSMarketStatus;}
			set{this.strNSESPOSMarketStatus=value;}
		}

		public string DualLUT
		{
			get{return this.strDualLUT;}
			set{this.strDualLUT=value;}
		}

		public string SORID
		{
			get{return this.strSORID;}
			set{this.strSORID=value;}
		}

		public bool IsSOR
		{
			get{return this.bIsSOR;}
			set{this.bIsSOR=value;}
		}

		public string SPOSFlag
		{
			get{return this.strSPOSFlag;}
			set{this.strSPOSFlag=value;}
		}

		public string COL
		{
			get{return this.strCOL;}
			set{this.strCOL=value;}
		}

        public double MCXSXEQDisclosedQtyPerc
        {
            get { return this.strMCXSXEQDisclosedQtyPerc; }
            set { this.strMCXSXEQDisclosedQtyPerc = value; }
        }

        public double MCXSXFAODisclosedQtyPerc
        {
            get { return this.strMCXSXFAODisclosedQtyPerc; }
            set { this.strMCXSXFAODisclosedQtyPerc = value; }
        }

        #endregion

        /// <summary>
        /// Returns "0|..." when every check passes, otherwise "1|" followed by messages; all string
        /// properties and ScripDetails must be non-null, or the resulting exception is caught and
        /// reported as an unknown error.
        /// </summary>
        public virtual string IsValidOrder()
		{
			string strResult=string.Empty;

			try
			{
				// Cleared by any failing common check; ANDed at the end with the code returned by
				// the segment validator.
				bool bIsValidOrder=true;
                bool bIsValidProductType = true;
				string strvalidate=string.Empty;
				string strvalidateSubstring=string.Empty;

				// Collects messages from every failing check, so one call reports all problems
				// rather than stopping at the first.
				StringBuilder strError=new StringBuilder();

				#region "Scrip Details Validation"
				if(ScripDetails.Symbol.Length==0)
				{
					bIsValidOrder=false;
					strError.Append(MsgManager.GetMsgCodeValue("OE51") + "|");
				}

				if(ScripDetails.ExchangeName.Length==0)
				{
					bIsValidOrder=false;
					strError.Append(MsgManager.GetMsgCodeValue("OE52") + "|");
				}

				if(ScripDetails.InstrumentName.Length==0)
				{
					bIsValidOrder=false;
					strError.Append(MsgManager.GetMsgCodeValue("OE53") + "|");
				}
				
				if(this.OrderSide.Length==0)
				{
					bIsValidOrder=false;
					strError.Append(MsgManager.GetMsgCodeValue("OE55") + "|");
				}
				
				// A non-empty Series is itself an error for these orders.
				if(ScripDetails.Series.Length>0)
				{
					bIsValidOrder=false;
					strError.Append(MsgManager.GetMsgCodeValue("OE60") + "|");
				}

				// An empty expiry is rejected except for auction instruments on segment 16, COMDTY
				// on segment 64, or the NSEL exchange.
				if(ScripDetails.ExpiryDate.Length==0)
				{
					if(!(ScripDetails.MapMarketSegmentId == 16 && (ScripDetails.InstrumentName == "AUCBI" || ScripDetails.InstrumentName == "AUCSO" || ScripDetails.InstrumentName == "AUCTBI" || ScripDetails.InstrumentName == "AUCTSO")) && !(ScripDetails.MapMarketSegmentId == 64 && ScripDetails.InstrumentName == "COMDTY"))
					{
						if (ScripDetails.ExchangeName != "NSEL")
						{
                            bIsValidOrder = false;
                            strError.Append(MsgManager.GetMsgCodeValue("OE61") + "|");
						}
					}
				}
				else
				{
					// The reverse rule for segment 16 auctions: an expiry must not be given; this
					// message is appended without a trailing pipe.
					if (ScripDetails.MapMarketSegmentId == 16 && (ScripDetails.InstrumentName == "AUCBI" || ScripDetails.InstrumentName == "AUCSO" || ScripDetails.InstrumentName == "AUCTBI" || ScripDetails.InstrumentName == "AUCTSO"))
					{
						bIsValidOrder = false;
                        strError.Append("Expiry Date is not allowed");
					}
				}
					
				if(ScripDetails.TokenNo.ToString().Length==0)
				{
					bIsValidOrder=false;
					strError.Append(MsgManager.GetMsgCodeValue("OE59") + "|");
				}

                #endregion

                #region "Order type validation"

                if (this.OrderType.Length == 0)
				{
					bIsValidOrder=false;
					strError.Append(MsgManager.GetMsgCodeValue("OE62") + "|");
				}
				
				// Only these four exact, case-sensitive strings pass.
				if(this.OrderType.Length>0)
				{
					if(this.OrderType!="RL" && this.OrderType!="RL MKT" && this.OrderType!="SL" && this.OrderType!="SL MKT")
					{
						bIsValidOrder=false;
						strError.Append(MsgManager.GetMsgCodeValue("OE6") + "|");
					}
				}
            #endregion

            #region "Quantity Related Validations"

            if (this.Quantity <= 0 || Quantity.ToString().Length==0)
				{
					bIsValidOrder=false;
					strError.Append(MsgManager.GetMsgCodeValue("OE16") + "|");
				}
			
				if(Quantity.ToString().Length>0)
				{
					// For a positive quantity the digit count exceeds 8 from 100,000,000 upward,
					// e.g. 123456789 has nine digits and fails with OE63.
					if(Quantity.ToString().Length<1 || Quantity.ToString().Length>8)
					{
						bIsValidOrder=false;
						strError.Append(MsgManager.GetMsgCodeValue("OE63") + "|");
					}

					if(Convert.ToString(Quantity).IndexOf('.')!=-1)
					{
						bIsValidOrder=false;
						strError.Append(MsgManager.GetMsgCodeValue("OE85") + "|");
					}

				}
            #endregion

            #region "DisclosedQty Validation"

            // The segment blocks below differ only in which config constant they read; a constant
            // of 0 selects the ten-percent rule, any other value the minimum-of-two rule.
            if (DisclosedQty.ToString().Length>0)
				{

					// Disclosed quantity should be greater than 10% of total quantity for DGCX
					if (ScripDetails.MapMarketSegmentId == 65536)
					{
					    if(ConfigManager.CONST_DGCXDQ_ALLOWED == 0)
					    {
						    // Integer division: Quantity 100 and DisclosedQty 5 give 10 > 5, so
						    // OE19 is added; DisclosedQty 0 is always let through.
						    if((int)Quantity/10 > DisclosedQty)
						    {
							    if( DisclosedQty != 0)// Added for Disclosed quantity in DGCX to submit zero by default.
							    {
								    bIsValidOrder = false;
								    strError.Append(MsgManager.GetMsgCodeValue("OE19")+"|");//"Disclosed quantity should be Greater than or equal To 10 % of Quantity|";
							    }
						    }
					    }
					    else
					    {
						    // Quantity 150 with a configured 20 gives intQTY 15 and intMin 15, so
						    // a disclosed 12 fails and 15 passes; IOC orders and a zero disclosure
						    // skip the test.
						    int intDQ = ConfigManager.CONST_DGCXDQ_ALLOWED ;
						    int intQTY = Convert.ToInt32(Quantity/10);
						    int intMin = Math.Min(intDQ,intQTY);
						    if(Validity != "IOC" && DisclosedQty > 0)
						    {
							    if( DisclosedQty >= intMin)
							    {
								    //Do Nothing.
							    }
							    else
							    {
								    bIsValidOrder = false;
								    // The message is followed directly by the computed minimum,
								    // with no pipe after it.
								    strError.Append(MsgManager.GetMsgCodeValue("OE97") + intMin);// Minimum Quantity to be Disclosed is 
							    }
						    }
					    }
					}
					// Same two rules as the block above, driven by CONST_UCXDQ_ALLOWED for segment
					// 32768.
					if (ScripDetails.MapMarketSegmentId == 32768)
					{
					    if(ConfigManager.CONST_UCXDQ_ALLOWED == 0)
					    {
						    if((int)Quantity/10 > DisclosedQty)
						    {
							    if( DisclosedQty != 0)// Added for Disclosed quantity in DGCX to submit zero by default.
							    {
								    bIsValidOrder = false;
								    strError.Append(MsgManager.GetMsgCodeValue("OE19") + "|");//"Disclosed quantity should be Greater than or equal To 10 % of Quantity|";
							    }
						    }
					    }
					    else
					    {
						    int intDQ = ConfigManager.CONST_UCXDQ_ALLOWED ;
						    int intQTY = Convert.ToInt32(Quantity/10);
						    int intMin = Math.Min(intDQ,intQTY);
						    if(Validity != "IOC" && DisclosedQty > 0)
						    {
							    if( DisclosedQty >= intMin)
							    {
								    //Do Nothing.
							    }
							    else
							    {
								    bIsValidOrder = false;
								    strError.Append(MsgManager.GetMsgCodeValue("OE97") + intMin);// Minimum Quantity to be Disclosed is 
							    }
						    }
					    }
					}
                    // Same rules again, driven by CONST_BFXDQ_ALLOWED for segment 262144.
                    if (ScripDetails.MapMarketSegmentId == 262144) // BFX
                    {
                        if (ConfigManager.CONST_BFXDQ_ALLOWED == 0)
                        {
                            if ((int)Quantity / 10 > DisclosedQty)
                            {
                                if (DisclosedQty != 0)
                                {
                                    bIsValidOrder = false;
                                    strError.Append(MsgManager.GetMsgCodeValue("OE19") + "|");//"Disclosed quantity should be Greater than or equal To 10 % of Quantity|";
                                }
                            }
                        }
                        else
                        {
                            int intDQ = ConfigManager.CONST_BFXDQ_ALLOWED;
                            int intQTY = Convert.ToInt32(Quantity / 10);
                            int intMin = Math.Min(intDQ, intQTY);
                            if (Validity != "IOC" && DisclosedQty > 0)
                            {
                                if (DisclosedQty >= intMin)
                                {
                                    //Do Nothing.
                                }
                                else
                                {
                                    bIsValidOrder = false;
                                    strError.Append(MsgManager.GetMsgCodeValue("OE97") + intMin);// Minimum Quantity to be Disclosed is 
                                }
                            }
                        }
                    }
					if(DisclosedQty.ToString().Length<1 || DisclosedQty.ToString().Length>8)
					{
						bIsValidOrder=false;
						strError.Append(MsgManager.GetMsgCodeValue("OE69") + "|");
					}

					if(Convert.ToString(DisclosedQty).IndexOf('.')!=-1)
					{
						bIsValidOrder=false;
						strError.Append(MsgManager.GetMsgCodeValue("OE86")  + "|");
					}

					// For auction instruments, and for SL orders on NSECDS or BSECDS, disclosure
					// must be 0 or the full quantity.
					if(ScripDetails.InstrumentName=="AUCBI" || ScripDetails.InstrumentName=="AUCSO" || ScripDetails.InstrumentName=="AUCTBI" || ScripDetails.InstrumentName=="AUCTSO" || ((ScripDetails.ExchangeName == "NSECDS" || ScripDetails.ExchangeName == "BSECDS") && this.OrderType=="SL"))
					{
						if(this.DisclosedQty!=this.Quantity)
						{
                            if (this.DisclosedQty != 0)
                            {
                                bIsValidOrder = false;
                                strError.Append("Disclosed quantity not allowed|");
                            }
                        }
					}

                    // On NSE the same all-or-nothing disclosure rule applies to every order.
                    if (ScripDetails.ExchangeName == "NSE")
                    {
                        if (this.DisclosedQty != this.Quantity)
                        {
                            if (this.DisclosedQty != 0)
                            {
                                bIsValidOrder = false;
                                strError.Append("Disclosed quantity not allowed|");
                            }
                        }
                    }
				}
                #endregion

                #region "ProductType Validaitons"
                // An unknown product type fails the order with OE2; the allowed list depends on
                // the segment.
                bIsValidProductType = CheckProductType();
				if(bIsValidProductType==false )
				{
					bIsValidOrder=false;
					strError.Append(MsgManager.GetMsgCodeValue("OE2") + "|");
				}

				// A validity outside CheckValidity's list appends OE3.
				if(CheckValidity()==false )
					strError.Append(MsgManager.GetMsgCodeValue("OE3") + "|");

                #endregion

                #region "Validity and Days Validations"

                // Auction instruments skip the Days rules here; the auction block rejects any Days
                // instead.
                if (ScripDetails.InstrumentName!="AUCBI" && ScripDetails.InstrumentName!="AUCSO" && ScripDetails.InstrumentName!="AUCTBI" && ScripDetails.InstrumentName!="AUCTSO")
				{
					if(Validity!="GTD")
					{
						if(Days.Length>0)
						{
							bIsValidOrder=false;
							strError.Append(MsgManager.GetMsgCodeValue("OE75")  + "|");
						}
					}

					// GTD requires Days, and outside the exempt segments below Days must be
					// between 1 and 7 inclusive.
					if(Validity=="GTD")
					{
						if(Days.Length==0)
						{
							bIsValidOrder=false;
							strError.Append(MsgManager.GetMsgCodeValue("OE33") + "|");
						}
						if(Days.Length>0)
						{
							if(ScripDetails.MapMarketSegmentId!=16 && ScripDetails.MapMarketSegmentId!=64 && ScripDetails.MapMarketSegmentId!=16384 && ScripDetails.MapMarketSegmentId!=8388608)
							{
								// int.Parse throws on non-numeric text, which lands in the catch
								// and returns the generic error.
								if(int.Parse(Days)<1 || int.Parse(Days)>7)
								{
									bIsValidOrder=false;
									strError.Append(MsgManager.GetMsgCodeValue("OE32") + "|");
								}
							}
						}
					}	
				}
                #endregion

                #region "Trigger Price Validation"

                if (TriggerPrice.Length>0 )
				{
					 // The zero-trigger SL check is skipped on negative-value exchanges unless the
					 // product is MP or bracket, since zero can be a valid price there.
					 if(! CommonMethods.IsNegativeValueExchange(ScripDetails.MapMarketSegmentId) || (CommonMethods.IsNegativeValueExchange(ScripDetails.MapMarketSegmentId) && (ProductType==LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_MP_TEXT || ProductType==LORVETRO.Constant.Constants.BRACKET_ORDER_TEXT)))
					 {
						 if((this.OrderType=="SL" && double.Parse(TriggerPrice)==0 && TriggerPrice.Length>0))
						 {
							 bIsValidOrder=false;
							 strError.Append(MsgManager.GetMsgCodeValue("OE25") + "|");
						 }
					 }

					// A regular limit order may carry an empty or zero trigger but not a positive
					// one.
					if(this.OrderType=="RL" && double.Parse(TriggerPrice)>0)
					{
						bIsValidOrder=false;
						strError.Append(MsgManager.GetMsgCodeValue("OE28") + "|");
					}
				}
				
				if(this.OrderType=="SL" && TriggerPrice.Length==0 )
				{
					bIsValidOrder=false;
					strError.Append(MsgManager.GetMsgCodeValue("OE26") + "|");
				}

				// SL with IOC is rejected except on segments 2, 2048 and 268435456.
				if(ScripDetails.MapMarketSegmentId!=2 && ScripDetails.MapMarketSegmentId!=2048 && ScripDetails.MapMarketSegmentId!=268435456)
				{
					if(this.OrderType=="SL" && Validity=="IOC")
					{
						bIsValidOrder=false;
						strError.Append(MsgManager.GetMsgCodeValue("OE27") + "|");
					}
				}

                #endregion

                #region "Primary Payment Validations"

                if (ScripDetails.InstrumentName!="AUCBI" && ScripDetails.InstrumentName!="AUCSO" && ScripDetails.InstrumentName!="AUCTBI" && ScripDetails.InstrumentName!="AUCTSO")
				{
					// IOC orders outside auctions must not disclose any quantity.
					if(Validity=="IOC" && this.DisclosedQty>0)
					{
						bIsValidOrder=false;
						strError.Append(MsgManager.GetMsgCodeValue("OE31") + "|");
					}
				}

				// The empty-string test comes first so double.Parse is never called on "".
				if(OrderType=="SL" && (Convert.ToString(Price) =="" || double.Parse(Price) ==0) && (ProductType==LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_MP_TEXT))
				{
					bIsValidOrder=false;
					strError.Append(MsgManager.GetMsgCodeValue("OE20") + "|");
				}

				// A regular limit order with the MP product must have DAY validity.
				if(OrderType=="RL" && (ProductType==LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_MP_TEXT) && Validity!="DAY" )
				{
					bIsValidOrder=false;
					strError.Append(MsgManager.GetMsgCodeValue("OE30") + "|");
				}
                #endregion

                #region "Bond Auction Validation"

                // Call auction instruments: no SL, validity must be EOS, no trigger, no Days,
                // disclosure must be 0 or the full quantity, and the side is restricted below.
                if (ScripDetails.InstrumentName == "AUCBI" || ScripDetails.InstrumentName == "AUCSO" || ScripDetails.InstrumentName == "AUCTBI" || ScripDetails.InstrumentName == "AUCTSO")
				{
					if(OrderType=="SL")
					{
						bIsValidOrder=false;
						strError.Append(MsgManager.GetMsgCodeValue("OE94") + "|");
					}

					if(Validity!="EOS")
					{
						bIsValidOrder=false;
						strError.Append(MsgManager.GetMsgCodeValue("OE95") + "|");
					}					
					// AUCBI rejects BUY and AUCSO rejects SELL; AUCTBI and AUCTSO have no side
					// restriction here.
					if(ScripDetails.InstrumentName=="AUCBI")
					{
						if(OrderSide == "BUY")
						{
							bIsValidOrder=false;
							strError.Append(MsgManager.GetMsgCodeValue("OE96") + "|");//Different Transaction Type Not Allowed In Bond Auction|
						}
					}
					if(ScripDetails.InstrumentName=="AUCSO")
					{
						if(OrderSide == "SELL")
						{
							bIsValidOrder=false;
							strError.Append(MsgManager.GetMsgCodeValue("OE96") + "|");//Different Transaction Type Not Allowed In Bond Auction|
						}
					}

					if(TriggerPrice.Length>0)
					{
						bIsValidOrder=false;
						strError.Append("Trigger Price not allowed for Call Auction|");
					}

					if(DisclosedQty>0)
					{
						if(DisclosedQty!=Quantity)
						{
							bIsValidOrder=false;
							strError.Append("Disclosed Quantity not allowed for Call Auction|");
						}
					}

					if(Days.Length>0)
					{
						bIsValidOrder=false;
						strError.Append("Days not allowed for Call Auction|");
					}
				
					//Supported in Negetive rates
					if(! CommonMethods.IsNegativeValueExchange(ScripDetails.MapMarketSegmentId) || (CommonMethods.IsNegativeValueExchange(ScripDetails.MapMarketSegmentId) && (ProductType==LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_MP_TEXT || ProductType==LORVETRO.Constant.Constants.BRACKET_ORDER_TEXT)))
					{
						// A zero price is rejected under the same negative-value exchange
						// condition used for the trigger check.
						if(Convert.ToDouble(Price)==0)
						{
							bIsValidOrder=false;
							strError.Append("Price cannot be 0|");
						}
					}
				}
				#endregion 

				#region "Validity Validaitions"
                // Only the exact spelling FillOrKill reaches this block, although CheckValidity
                // also accepts FILLORKILL.
                if (Validity == "FillOrKill")
                {
                    // Outside NSEL, FillOrKill passes only for auction instruments; SL and partial
                    // disclosure are rejected regardless of exchange.
                    if (ScripDetails.ExchangeName != "NSEL")
                    {
                        if (ScripDetails.InstrumentName == "AUCBI" || ScripDetails.InstrumentName == "AUCSO" || ScripDetails.InstrumentName == "AUCTBI" || ScripDetails.InstrumentName == "AUCTSO")
                        {
                            //do Nothing - Fill Or Kill is allowed in Call Auction
                        }
                        else
                        {
                            bIsValidOrder = false;
                            strError.Append(MsgManager.GetMsgCodeValue("OE3") + "|");
                        }
                    }
                    if (OrderType == "SL")
                    {
                        bIsValidOrder = false;
                        strError.Append(MsgManager.GetMsgCodeValue("OE98") + "|");
                    }

                    if (DisclosedQty > 0)
                    {
                        if (DisclosedQty != Quantity)
                        {
                            bIsValidOrder = false;
                            strError.Append(MsgManager.GetMsgCodeValue("OE99") + "|");
                        }
                    }
                }

                #endregion

                #region "Nse Commodity Market Order Validation"

                // MP product on NCDEX COMDTY is rejected with NNSL220.
                if (ScripDetails.ExchangeName == "NCDEX" && ScripDetails.InstrumentName == "COMDTY" && ProductType == LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_MP_TEXT)
                {
                    bIsValidOrder = false;
                    strError.Append(DaldeRel.MsgManager.GetMsgCodeValue("NNSL220") + "|");
                }

                #endregion

                #region "Market Lot Validation"
                // The listed exchanges, the listed MSE currency and rate instruments, and market
                // segments 15 and 16 skip the lot check.
                if (!(ScripDetails.ExchangeName == "MCX" || ScripDetails.ExchangeName == "NSEL" || ScripDetails.ExchangeName == "NSECDS" || ScripDetails.ExchangeName == "BSECDS" || ScripDetails.ExchangeName == "BSECOMM" || ScripDetails.ExchangeName == "ICEX" || (ScripDetails.ExchangeName == "MSE" && (ScripDetails.InstrumentName == "FUTCUR" || ScripDetails.InstrumentName == "CUR" || ScripDetails.InstrumentName == "FUTINT" || ScripDetails.InstrumentName == "OPTCUR" || ScripDetails.InstrumentName == "FUTIRF")) || ScripDetails.ExchangeName == "NSECOMM" || ScripDetails.MarketSegmentId == 15 || ScripDetails.MarketSegmentId == 16))
                {
                    if (ScripDetails.MarketLot.Length == 0)
                    {
                        bIsValidOrder = false;
                        strError.Append("Market Lot cannot be empty|");
                    }
                    // Quantity must be a whole multiple of the lot: lot "50" with quantity 120
                    // leaves 20 and fails, while 150 passes; a lot of exactly 999999999 is exempt.
                    if ((Quantity % Convert.ToInt32(ScripDetails.MarketLot)) != 0)
                    {
                        if (ScripDetails.MarketLot != "999999999")
                        {
                            if ((Convert.ToString(ScripDetails.TokenNo)) != "")
                            {
                                bIsValidOrder = false;
                                strError.Append("The entered quantity is not in multiple of Market Lot which is " + ScripDetails.MarketLot + "|");
                            }
                        }
                    }
                }

                #endregion

                #region "Outgoing / Modified / Cancel Validations"

                // Any request type other than 1, 2 or 3 is rejected.
                if (OrderRequestType!=1  && OrderRequestType!=2  && OrderRequestType!=3  )
				{
					bIsValidOrder=false;
					strError.Append(MsgManager.GetMsgCodeValue("OE7") + "|");
				}

				if(OrderRequestType== 2  || OrderRequestType== 3)
				{	
					// For types 2 and 3 an exchange order id is required only when no AMO id is
					// held.
					if(this.AMOId.Length==0)
					{
						if(ExchangeOrderId.Length==0)
						{
							bIsValidOrder=false;
							strError.Append(MsgManager.GetMsgCodeValue("OE12") + "|");
						}
					}

					if(GatewayOrderId.Length==0)
					{
						bIsValidOrder=false;
						strError.Append(MsgManager.GetMsgCodeValue("OE10") + "|");
					}

					// An empty gateway id fails both this length check and the emptiness check
					// above, so two messages are added.
					if(GatewayOrderId.Length<5)
					{
						bIsValidOrder=false;
						strError.Append(MsgManager.GetMsgCodeValue("OE11") + "|");
					}
				}
                #endregion

                // Picks the segment validator by instrument id; its reply is expected to begin
                // with a one-character code and a separator.
                switch (ScripDetails.InstrumentId)
				{
				case 1:
				case 2:
				case 3:
				case 4:
				case 23:
				case 35:
				case 40:
                case 41:
                case 44:
                    // The first group uses the commodity validator on segments 262144, 65536,
                    // 32768 and 16, and the index/stock validator elsewhere.
                    if (ScripDetails.MapMarketSegmentId == 262144 || ScripDetails.MapMarketSegmentId == 65536 || ScripDetails.MapMarketSegmentId == 32768 || ScripDetails.MapMarketSegmentId == 16)
                        strvalidate = IsValidCommodityOrder();
                    else
                        strvalidate = IsValidIDXSTKOrder();
                    break;

                case 5:
				case 8:
				case 13:
				case 14:
				case 15:
				case 16:
				case 36:
				case 37:
				case 38:
				case 43:
					{
						strvalidate=IsValidCommodityOrder();
						break;
					}
					
				case 9:
				case 11:
				case 12:
				case 17:
				case 18:
				case 33:
				case 34:
					{
						strvalidate=IsValidCurrencyOrder();
						break;
					}
				}

				// Takes the leading code character from the validator's reply.
				if(strvalidate.Length>0)
				strvalidateSubstring=strvalidate.Substring(0,1);

				// Success needs both a leading 0 from the validator and no common failure; e.g.
				// "0|" with no errors returns "0|".
				if(strvalidateSubstring ==0.ToString() & bIsValidOrder)
				{
					strResult=strvalidate + strError.ToString() ;
				}
				else
				{
					// Substring(2) drops the validator's code and separator: "0|" plus a failed
					// common check with errors "E1|" gives "1|  E1|".
					strResult=1.ToString() + "|" + strvalidate.Substring(2) + "  " + strError.ToString();
				}
				return strResult;
			}
			catch(Exception e)
			{
				// Any exception is logged and turned into a failure result instead of propagating
				// to the caller.
				strResult=1.ToString() + "|Unknown Error occured";
				ErrorLog.WriteLog("DerivativeOrder","IsValidOrder",GenericConfigManager.EXCEPTION_STACKTRACE_STATUS ,e);
			}
			return strResult;
		}

		/// <summary>
		/// Default segment hook that reports a pass as "0|"; IsValidOrder reads its first character
		/// as the outcome code and the text after the first two characters as messages.
		/// </summary>
		protected virtual string IsValidCommodityOrder()
		{
			return "0|";
		}

		public bool CheckProductType()
		{
			try
			{
				bool bIsValidProductType=true;
				// Margin, intraday, carry-forward and MP are allowed everywhere.
				ArrayList arrProdType =new ArrayList();
				arrProdType.Add(LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_MARGIN_TEXT);
				arrProdType.Add(LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT);
				arrProdType.Add(LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT);
				arrProdType.Add(LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_MP_TEXT);
				// Delivery is allowed only on segment 256.
				if(ScripDetails.MapMarketSegmentId==256)
				{
					arrProdType.Add(LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT);
				}
				// ArrayList.Contains compares with Equals, so the product type must match a
				// constant exactly.
				bIsValidProductType=arrProdType.Contains(ProductType);

				return bIsValidProductType;
			}
			catch(Exception e)
			{
				// Logs under the CashNSpotOrder tag and rethrows, so an exception here reaches
				// IsValidOrder's catch.
				ErrorLog.WriteLog("CashNSpotOrder","CheckProductType",GenericConfigManager.EXCEPTION_STACKTRACE_STATUS ,e);
				throw;
			}
		}

		public bool CheckValidity()
		{
			try
			{
				bool bValidity=true;
				// Accepted values are DAY, IOC, GTD, GTC and both spellings of FillOrKill.
				ArrayList arrValidity =new ArrayList();
				arrValidity.Add("DAY");
				arrValidity.Add("IOC");
				arrValidity.Add("GTD");
				arrValidity.Add("GTC");
                arrValidity.Add("FillOrKill");
                arrValidity.Add("FILLORKILL");
                // The match is exact and case-sensitive, so "day" or "Gtd" fail.
                bValidity=arrValidity.Contains(Validity);
	
				return bValidity;
			}
			catch(Exception e)
			{
				// Logs under the CashNSpotOrder tag and rethrows to the caller.
				ErrorLog.WriteLog("CashNSpotOrder","CheckValidity",GenericConfigManager.EXCEPTION_STACKTRACE_STATUS ,e);
				throw;
			}
		}

        public string BasePrice
        {
            get { return strBasePrice; }
            set { strBasePrice = value; }
        }
        public string ExpiryValue
        {
            get { return strExpiryValue; }
            set { strExpiryValue = value; }
        }
        public string StrikeValue
        {
            get { return strStrikeValue; }
            set { strStrikeValue = value; }
        }
        public string MPMFFlag          //MODIFIED , CANCEL
        {
            get { return strMP_MFFLAG; }
            set { strMP_MFFLAG = value; }
        }
        public string MPPROTPERC        //MODIFIED , CANCEL
        {
            get { return strMP_ProtPerc; }
            set { strMP_ProtPerc = value; }
        }

    }
}
