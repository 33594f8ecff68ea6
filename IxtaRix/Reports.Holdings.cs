/*
 * Builds holdings reports from the rows of the stp_GenerateClientDPReceivableView stored
 * procedure. GetStockView copies each row whose exchange is allowed into a caller-supplied
 * template table, keyed by numeric column names. When iVal is 1 it then refreshes prices from a
 * market-watch feed and recomputes the value columns. GetMyHolding reads the same rows, from Redis
 * when that is enabled, and splits them into one table of exchange rows and one table of COMBINED
 * rows. Both methods log any exception and return null. ToIntOrZero backs the preferred-token
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using DaldeRel;
using System.Web.UI;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace IxtaRix
{
	public static partial class Reports
	{
	
		/// <summary>
		/// Fills dtTemplate in place and returns that same instance. Columns may be removed from
		/// it, columns and rows are added to it, and it must already hold every column the copy
		/// steps write to. Writing to a missing column throws, which the outer catch turns into a
		/// null result.
		/// </summary>
		public static DataTable GetStockView(string strODINConnection, string strUserId, string strGroupId, int intExchange, string strSymbol, string strISINCode, DataTable dtTemplate, string strManagerVersion, string allowedExch, string strODINFeedConnection, int iVal, bool IsHTMLTabletDevice = false, bool IsHTMLMobileDevice = false)
		{
			try
			{
				Database objDatabase = DatabaseFactory.CreateDatabase(strODINConnection, true);

				// Exchange names are matched exactly against these comma-separated entries after
				// each row's sExchange is trimmed. A COMBINED row is kept only if COMBINED itself
				// is listed.
				string[] arrAllowedExch = allowedExch.Split(',');
				DataSet dsReport = objDatabase.ExecuteDataSet("stp_GenerateClientDPReceivableView", strUserId,strGroupId,intExchange, strSymbol, strISINCode, 0);

				// With no result table, the template comes back with no changes.
				if (dsReport.Tables.Count > 0)
				{
					DataTable dt = dsReport.Tables[0];
					DataRowCollection dtRows = dt.Rows;
					int iScripOrderNo = 0;
					string strCurrentISIN = "";

					// For versions outside the 10X list, columns 5043 to 5046 are dropped. The
					// later Contains checks then skip filling them, and the caller's table loses
					// them for good.
					if (!GenericConfigManager.MANAGER_VERSION_10X_LIST.ContainsKey(strManagerVersion))
					{
						if (dtTemplate.Columns.Contains("5043"))
						{
							dtTemplate.Columns.Remove("5043");
						}
						if (dtTemplate.Columns.Contains("5044"))
						{
							dtTemplate.Columns.Remove("5044");
						}
						if (dtTemplate.Columns.Contains("5045"))
						{
							dtTemplate.Columns.Remove("5045");
						}
						if (dtTemplate.Columns.Contains("5046"))
						{
							dtTemplate.Columns.Remove("5046");
						}
					}

					// Column 1111 holds a display symbol and exists only for tablet or mobile HTML
					// clients.
					if (!dtTemplate.Columns.Contains("1111") && (IsHTMLTabletDevice || IsHTMLMobileDevice))
					{
						dtTemplate.Columns.Add(new DataColumn("1111"));
					}
					if (!dtTemplate.Columns.Contains("ScripOrderNo"))
					{
						dtTemplate.Columns.Add(new DataColumn("ScripOrderNo"));
					}
					foreach (DataRow drReport in dtRows)
					{
						if (arrAllowedExch.Any(p => p == drReport["sExchange"].ToString().Trim()))
						{
							DataRow drTemplate = dtTemplate.NewRow();
                            //Added to get display symbol for html clients
							if (IsHTMLTabletDevice || IsHTMLMobileDevice)
                            {
								// COMBINED rows show the raw symbol. Other rows build an EQUITIES
								// Scrip from exchange, symbol and series and map it to a tablet
								// display string.
								if(drReport["sExchange"].ToString() == "COMBINED")
									drTemplate["1111"] = drReport["sSymbol"];
                                else
                                {
									Scrip objScrip = new Scrip { MarketSegmentId = 0, ExchangeName = Convert.ToString(drReport["sExchange"]), InstrumentName = "EQUITIES", Symbol = Convert.ToString(drReport["sSymbol"]), ExpiryDate = "", StrikePrice = "", OptionType = "", Series = Convert.ToString(drReport["sSeries"]) };
									drTemplate["1111"] = CommonMethods.ConvertToMappedSegmentTablet(objScrip, true);
								}
							}

							// The order number goes up each time the ISIN differs from the
							// previous accepted row. Rows with ISINs A, A, B, A get 1, 1, 2, 3, so
							// rows share a number only when their ISIN appears in a run. Rows
							// rejected by the exchange filter do not take part.
							if (drReport["sISINCode"].ToString() != strCurrentISIN)
							{
								iScripOrderNo++;
								strCurrentISIN = drReport["sISINCode"].ToString();
							}
							else
							{
								strCurrentISIN = drReport["sISINCode"].ToString();
							}

							drTemplate["ScripOrderNo"] = iScripOrderNo;
							drTemplate["1"] = drReport["sExchange"];
							drTemplate["5001"] = drReport["sSymbol"];
							drTemplate["5002"] = drReport["sISINCode"];
							drTemplate["8"] = drReport["sLTP"];
							drTemplate["5003"] = drReport["sDPAvailable"];
							drTemplate["5004"] = drReport["sDPBlock"];
							drTemplate["5005"] = drReport["sDPFree"];
							drTemplate["5006"] = drReport["sDPValue"];
							drTemplate["5007"] = drReport["sRecvAvailable"];
							drTemplate["5008"] = drReport["sRecvBlock"];
							drTemplate["5009"] = drReport["sRecvFree"];
							drTemplate["5010"] = drReport["sRecvValue"];
							drTemplate["5011"] = drReport["sCurRecvAvailable"];
							drTemplate["5012"] = drReport["sCurRecvBlock"];
							drTemplate["5013"] = drReport["sCurvRecvFree"];
							drTemplate["5014"] = drReport["sCurRecvValue"];
							drTemplate["5015"] = drReport["sTotalAvailable"];
							drTemplate["5016"] = drReport["sTotalBlock"];
							drTemplate["5017"] = drReport["sTotalFree"];
							drTemplate["5018"] = drReport["sTotalValue"];
							drTemplate["nSellOfToday"] = drReport["nSellOfToday"];
							drTemplate["nSellOfReceivables"] = drReport["nSellOfReceivables"];
							drTemplate["nSellOfDemat"] = drReport["nSellOfDemat"];
							drTemplate["7"] = drReport["nToken"];
							drTemplate["32"] = drReport["sSeries"];
							drTemplate["31"] = drReport["sSymbol"];

							// DPPOOLFree is copied only when both tables have the column, so
							// either side may lack it.
							if (drTemplate.Table.Columns.Contains("DPPOOLFree") && drReport.Table.Columns.Contains("DPPOOLFree"))
							{
								drTemplate["DPPOOLFree"] = drReport["DPPOOLFree"];
							}

							// The preferred MTM token and segment are read later, during the price
							// refresh, to price rows that have no token of their own.
							if (drReport.Table.Columns.Contains("nPreferredMTMMarketSegmentId"))
							{
								drTemplate["nPreferredMTMMarketSegmentId"] = drReport["nPreferredMTMMarketSegmentId"];
							}
							if (drReport.Table.Columns.Contains("nPreferredMTMToken"))
							{
								drTemplate["nPreferredMTMToken"] = drReport["nPreferredMTMToken"];
							}
							if (ConfigManager._711_ACTIVE_STATUS == "ON")
							{

								drTemplate["5019"] = drReport["sCollateralQty"];
								drTemplate["5020"] = drReport["sCollateralPrice"];
								drTemplate["5021"] = drReport["sHairCutPercentage"];
								drTemplate["5022"] = drReport["sSecurityCollateral"];
								drTemplate["5023"] = drReport["sCreditForSale"];
							}

							drTemplate["5024"] = drReport["sSARCollateralQty"];
							drTemplate["5025"] = drReport["sSARSecurityCollateral"];
							drTemplate["5026"] = drReport["sTotalSecurityCollateral"];

							if (strManagerVersion == "9.1.0.5+" || GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
							{
								drTemplate["5030"] = drReport["sPOOLAvailable"];
								drTemplate["5031"] = drReport["sPOOLBlock"];
								drTemplate["5032"] = drReport["sPOOLFree"];
								drTemplate["5033"] = drReport["sPOOLValue"];
								drTemplate["5034"] = drReport["sPOOL_CollateralQty"];
								drTemplate["5035"] = drReport["sPOOL_SecurityCollateral"];
								drTemplate["5036"] = drReport["sPOOL_HairCutPercentage"];
								drTemplate["5037"] = drReport["sSARHairCutPercentage"];
								drTemplate["5038"] = drReport["sCFSHairCutPercentage"];

								drTemplate["5039"] = drReport["sShortSellQty"];
								drTemplate["nSellOfPOOL"] = drReport["nSellOfPOOL"];

								// An NA quantity counts as 0 here. With POOL "NA" and receivable
								// "40", column 5041 becomes 40.
								int iTempPOOLAvailable = 0;
								int iTempRecvAvailable = 0;
								if (!Convert.ToString(drReport["sPOOLAvailable"]).Contains("NA"))
									iTempPOOLAvailable = Convert.ToInt32(drReport["sPOOLAvailable"]);
								if (!Convert.ToString(drReport["sRecvAvailable"]).Contains("NA"))
									iTempRecvAvailable = Convert.ToInt32(drReport["sRecvAvailable"]);

								drTemplate["5041"] = iTempPOOLAvailable + iTempRecvAvailable;

								// The total collateral shows NA if any of the three parts contains
								// NA. Otherwise it is their integer sum, for example 10 + 5 + 0 =
								// 15.
								if (Convert.ToString(drReport["sCollateralQty"]).Contains("NA") ||
									Convert.ToString(drReport["sPOOL_CollateralQty"]).Contains("NA") ||
									Convert.ToString(drReport["sSARCollateralQty"]).Contains("NA"))
									drTemplate["5042"] = "NA";
								else
									drTemplate["5042"] = Convert.ToInt32(drReport["sCollateralQty"]) +
										Convert.ToInt32(drReport["sPOOL_CollateralQty"]) +
										Convert.ToInt32(drReport["sSARCollateralQty"]);

								if (GenericConfigManager.MANAGER_VERSION_10X_LIST.ContainsKey(strManagerVersion))
								{
									if (dsReport.Tables[0].Columns.Contains("sIndicator"))
									{
										if (dtTemplate.Columns.Contains("5044"))
										{
											// An NA indicator or one made of a single space is
											// shown as NA.
											if (Convert.ToString(drReport["sIndicator"]).Contains("NA") || Convert.ToString(drReport["sIndicator"]) == " ")
												drTemplate["5044"] = "NA";
											else
												drTemplate["5044"] = drReport["sIndicator"];
										}
										if (dtTemplate.Columns.Contains("5043"))
										{
											// A buy average of zero or below is shown as NA. Any
											// other value is formatted to two decimals.
											if (Convert.ToDouble(drReport["nBuyAvgPrice"].ToString()) == 0 || Convert.ToDouble(drReport["nBuyAvgPrice"]) < 0)
												drTemplate["5043"] = "NA";
											else
												drTemplate["5043"] = Convert.ToDouble(drReport["nBuyAvgPrice"]).ToString("F2");
										}
										double dTempLTP = 0.0;
										int iTempDEMATAvailabl = 0;
										if (!Convert.ToString(drReport["sDPAvailable"]).Contains("NA"))
											iTempDEMATAvailabl = Convert.ToInt32(drReport["sDPAvailable"].ToString());
										if (!Convert.ToString(drReport["sLTP"]).Contains("NA"))
											dTempLTP = Convert.ToDouble(drReport["sLTP"].ToString());
										// This raw average feeds 5046 even when 5043 shows NA.
										double dBuyAverage = Convert.ToDouble(drReport["nBuyAvgPrice"].ToString());

										// Market value is LTP times the sum of DP, POOL and
										// receivable available. P&L is (LTP − buy average) times
										// the same quantity. With LTP 100, quantities 10 + 0 + 5
										// and average 90, they come to 1500.00 and 150.00.
										if (dtTemplate.Columns.Contains("5045"))
											drTemplate["5045"] = Convert.ToDouble(dTempLTP * (iTempDEMATAvailabl + iTempPOOLAvailable + iTempRecvAvailable)).ToString("F2");
										if (dtTemplate.Columns.Contains("5046"))
											drTemplate["5046"] = Convert.ToDouble((dTempLTP - dBuyAverage) * (iTempDEMATAvailabl + iTempPOOLAvailable + iTempRecvAvailable)).ToString("F2");
									}
								}
							}

							if (GenericConfigManager.MANAGER_VERSION_10XPLUSCRP_LIST.ContainsKey(strManagerVersion))
							{
								drTemplate["5082"] = drReport["sDP_PledgeCollateralQty"];
								drTemplate["5083"] = drReport["sDP_PledgeCollateral"];
								drTemplate["5084"] = drReport["sPOOL_PledgeCollateralQty"];
								drTemplate["5085"] = drReport["sPOOL_PledgeCollateral"];
							}
							// Only rows that pass the exchange filter reach the template. The
							// price refresh below still walks every row of the raw result.
							dtTemplate.Rows.Add(drTemplate);
							drTemplate = null;
						}
					}

					// With iVal set to 1, prices are fetched from the feed for every tokened row,
					// and value columns are recomputed from the refreshed LTP.
					if (iVal == 1)
					{
						Dictionary<string, string> dctScrip = new Dictionary<string, string>();
						Dictionary<string, string> dctLTP = new Dictionary<string, string>();
						Dictionary<string, string> dctClosePrice = new Dictionary<string, string>();
						Dictionary<string, string> dctToken1 = new Dictionary<string, string>();
						Collection<Scrip> scrips = new Collection<Scrip>();
						string strToken = "";
						string strMarketSegment = "";
						string sLastTradedPrice = "0";
						string sClosePrice = "0";
						double iDPFreeC = 0;
						double dLTPC = 0;
						double iRecvFreeC = 0;
						double iTFree = 0;
						double iCollFreeColl = 0;
						double iCurvRecvFree = 0;
						foreach (DataRow dr in dt.Rows)
						{
							// Rows with an empty token are left out of the feed request and the
							// ISIN map. Any other token must parse as an integer.
							if (dr["nToken"].ToString() != "")
							{
								strToken = dr["nToken"].ToString();
								int iTempMapMsgId = CommonMethods.GetMappedMarketSegmentId(dr["sExchange"].ToString());
								// Segment 257 is folded into 256 for both the map and the request.
								if (iTempMapMsgId == 257)
									iTempMapMsgId = 256;
								// dctScrip maps each ISIN to its "token$segment" entries joined by
								// "|". Two listings give a value such as "123$1|456$3".
								string sData1 = strToken + "$" + iTempMapMsgId;
								if (!dctScrip.ContainsKey(dr["sISINCode"].ToString()))
									dctScrip.Add(dr["sISINCode"].ToString(), sData1);
								else
								{
									sData1 = dctScrip[dr["sISINCode"].ToString()].ToString() + "|" + sData1;
									dctScrip[dr["sISINCode"].ToString()] = sData1;
								}

								Scrip objScrip = new Scrip();
								objScrip.TokenNo = Convert.ToInt32(strToken);
								objScrip.MapMarketSegmentId = iTempMapMsgId;
								scrips.Add(objScrip);
							}
						}

						String strMWXmlToSend1 = CommonMethods.CreateScripXml(scrips, 1);

						// A null reply skips the price refresh. The 10X recomputation further down
						// still runs.
						DataSet dsMWReply = MWProcess.GetMWDataSetForLTP(strMWXmlToSend1, strODINFeedConnection);
						if (dsMWReply != null)
						{
							if (dsMWReply.Tables[0].Rows.Count > 0)
							{
								// For each ISIN, each token/segment pair takes the first reply row
								// that matches it. Its price is converted with ConvertToRe, and
								// the highest price across the ISIN's listings is kept in dctLTP.
								// dctToken1 keys by token alone, so a token that appears on two
								// segments keeps the price of the last one handled.
								foreach (string strKey in dctScrip.Keys)
								{
									string sOldLtp = "0";
									string[] sCheckTokens = dctScrip[strKey].Split("|".ToCharArray());
									foreach (string sCheckToken in sCheckTokens)
									{
										string[] sData1 = sCheckToken.Split("$".ToCharArray());
										strToken = sData1[0].ToString();
										strMarketSegment = sData1[1].ToString();
										for (int i = 0; i < dsMWReply.Tables[0].Rows.Count; i++)
										{
											if (strMarketSegment == dsMWReply.Tables[0].Rows[i]["nMarketSegmentId"].ToString() && strToken == dsMWReply.Tables[0].Rows[i]["nToken"].ToString())
											{
												if (dctLTP.ContainsKey(strKey))
													sOldLtp = dctLTP[strKey].ToString();
												sLastTradedPrice = CommonMethods.ConvertToRe(dsMWReply.Tables[0].Rows[i]["nLastTradedPrice"].ToString(), Convert.ToInt32(dsMWReply.Tables[0].Rows[i]["nMarketSegmentId"]), dsMWReply.Tables[0].Rows[i]["nDecimalLocator"].ToString());
												// Prices of 101.5 and 101.2 for the same ISIN leave
												// 101.5 in dctLTP. Because the comparison starts
												// from "0", prices of zero or below are never
												// stored.
												if (Convert.ToDouble(sLastTradedPrice) > Convert.ToDouble(sOldLtp))
												{
													if (!dctLTP.ContainsKey(strKey))
														dctLTP.Add(strKey, sLastTradedPrice);
													else
														dctLTP[strKey] = sLastTradedPrice;
												}
												dctToken1[strToken] = sLastTradedPrice;
												break;
											}
										}
									}
								}
								// The close price is taken from nClose as it comes, with no
								// ConvertToRe step. The highest close per ISIN is kept, and the
								// same start from zero applies.
								foreach (string strKey in dctScrip.Keys)
								{
									string sOldClose = "0";
									string[] sCheckTokens = dctScrip[strKey].Split("|".ToCharArray());
									foreach (string sCheckToken in sCheckTokens)
									{
										string[] sData1 = sCheckToken.Split("$".ToCharArray());
										strToken = sData1[0].ToString();
										strMarketSegment = sData1[1].ToString();
										for (int i = 0; i < dsMWReply.Tables[0].Rows.Count; i++)
										{
											if (strMarketSegment == dsMWReply.Tables[0].Rows[i]["nMarketSegmentId"].ToString() && strToken == dsMWReply.Tables[0].Rows[i]["nToken"].ToString())
											{
												if (dctClosePrice.ContainsKey(strKey))
													sOldClose = dctClosePrice[strKey].ToString();
												sClosePrice = dsMWReply.Tables[0].Rows[i]["nClose"].ToString();
												if (Convert.ToDouble(sClosePrice) > Convert.ToDouble(sOldClose))
												{
													if (!dctClosePrice.ContainsKey(strKey))
														dctClosePrice.Add(strKey, sClosePrice);
													else
														dctClosePrice[strKey] = sClosePrice;
												}
												break;
											}
										}
									}
								}

								// The DP-free value spreads across each ISIN through overwriting.
								// The first non-NA value in table order reaches every row of that
								// ISIN before later rows are read. Values "10", "NA", "7" all
								// become "10", and "NA", "7" both become "7".
								for (int i = 0; i < dtTemplate.Rows.Count; i++)
								{
									var sISIN = Convert.ToString(dtTemplate.Rows[i]["5002"]);
									var sDPFree = Convert.ToString(dtTemplate.Rows[i]["5005"]);

									if (!Convert.ToString(dtTemplate.Rows[i]["5005"]).Contains("NA"))
									{
										for (int loop = 0; loop < dtTemplate.Rows.Count; loop++)
										{
											if (sISIN == Convert.ToString(dtTemplate.Rows[loop]["5002"]))
											{
												dtTemplate.Rows[loop]["5005"] = sDPFree;
											}
										}
									}
								}

								foreach (string strScripKey in dctLTP.Keys)
								{
									for (int i = 0; i < dtTemplate.Rows.Count; i++)
									{
										if (strScripKey == Convert.ToString(dtTemplate.Rows[i]["5002"]))
										{
											// A row with no token or token 0 is priced from its
											// preferred MTM listing when both of those fields are
											// positive. Failing that, it takes the ISIN's highest
											// LTP. A tokened row uses its own token's price when
											// the feed returned one.
											if ((Convert.ToString(dtTemplate.Rows[i]["7"]).Trim() == "" || Convert.ToString(dtTemplate.Rows[i]["7"]).Trim() == "0"))
											{
												if (ToIntOrZero(dtTemplate.Rows[i]["nPreferredMTMToken"]) > 0 && ToIntOrZero(dtTemplate.Rows[i]["nPreferredMTMMarketSegmentId"]) > 0)
												{
													string sFilter = "nMarketSegmentId=" + Convert.ToInt32(Convert.ToString(dtTemplate.Rows[i]["nPreferredMTMMarketSegmentId"])) + " and nToken=" + Convert.ToInt32(Convert.ToString(dtTemplate.Rows[i]["nPreferredMTMToken"]));
													// Select parses sFilter as a DataTable expression.
													// Both parts were converted to integers first, so
													// the filter holds only numbers.
													DataRow[] drMWReply = dsMWReply.Tables[0].Select(sFilter);
													if (drMWReply != null && drMWReply.Length > 0)
													{
														string sMWReplyLTP = CommonMethods.ConvertToRe(drMWReply[0]["nLastTradedPrice"].ToString(), Convert.ToInt32(drMWReply[0]["nMarketSegmentId"]), drMWReply[0]["nDecimalLocator"].ToString());
														dtTemplate.Rows[i]["8"] = sMWReplyLTP;
													}
												}
												else
												{
													dtTemplate.Rows[i]["8"] = dctLTP[strScripKey];
												}

											}
											else
											{
												if (dctToken1.ContainsKey(Convert.ToString(dtTemplate.Rows[i]["7"])))
												{
													dtTemplate.Rows[i]["8"] = dctToken1[Convert.ToString(dtTemplate.Rows[i]["7"])];
												}
											}
										}
										// Any exception while setting the close price in column 76
										// is ignored. One such case is the template lacking that
										// column.
										try
										{
											if (strScripKey == Convert.ToString(dtTemplate.Rows[i]["5002"]) && dctClosePrice.ContainsKey(strScripKey))
												dtTemplate.Rows[i]["76"] = dctClosePrice[strScripKey];
										}
										catch (Exception)
										{
										}

										// These recomputations run for every row on each ISIN
										// pass, not only the matching rows. Each pass starts again
										// from the row's current price, so repeated passes write
										// the same values.
										if (!Convert.ToString(dtTemplate.Rows[i]["8"]).Contains("NA"))
											dLTPC = Convert.ToDouble(Convert.ToString(dtTemplate.Rows[i]["8"]));
										else
											dLTPC = 0;

										if (!Convert.ToString(dtTemplate.Rows[i]["5005".ToString()]).Contains("NA"))
											iDPFreeC = Convert.ToInt32(dtTemplate.Rows[i]["5005".ToString()]);
										else
											iDPFreeC = 0;

										if (!Convert.ToString(dtTemplate.Rows[i]["5009".ToString()]).Contains("NA"))
											iRecvFreeC = Convert.ToInt32(dtTemplate.Rows[i]["5009".ToString()]);
										else
											iRecvFreeC = 0;

										if (!Convert.ToString(dtTemplate.Rows[i]["5017".ToString()]).Contains("NA"))
											iTFree = Convert.ToInt32(dtTemplate.Rows[i]["5017".ToString()]);
										else
											iTFree = 0;

										// POOL free also treats an empty value as 0, since the
										// POOL block may not have filled it.
										if (!Convert.ToString(dtTemplate.Rows[i]["5032".ToString()]).Contains("NA") && !(Convert.ToString(dtTemplate.Rows[i]["5032".ToString()]) == ""))
											iCollFreeColl = Convert.ToInt32(dtTemplate.Rows[i]["5032".ToString()]);
										else
											iCollFreeColl = 0;

										if (!Convert.ToString(dtTemplate.Rows[i]["5013".ToString()]).Contains("NA"))
											iCurvRecvFree = Convert.ToInt32(dtTemplate.Rows[i]["5013".ToString()]);
										else
											iCurvRecvFree = 0;

										// Each value is the price times a free quantity, formatted
										// to two decimals. For example, 100 × 15 gives "1500.00".
										dtTemplate.Rows[i]["5006"] = (dLTPC * iDPFreeC).ToString("F2");
										dtTemplate.Rows[i]["5010"] = (dLTPC * iRecvFreeC).ToString("F2");
										dtTemplate.Rows[i]["5018"] = (dLTPC * iTFree).ToString("F2");
										dtTemplate.Rows[i]["5033"] = (dLTPC * iCollFreeColl).ToString("F2");
										dtTemplate.Rows[i]["5014"] = (dLTPC * iCurvRecvFree).ToString("F2");

										// The values are reset so that nothing carries over to the
										// next row.
										dLTPC = 0;
										iDPFreeC = 0;
										iRecvFreeC = 0;
										iTFree = 0;
										iCollFreeColl = 0;
										iCurvRecvFree = 0;
									}
								}
								// When DP available is NA, DP free is forced back to NA. This
								// undoes values spread into such rows by the ISIN copy above.
								for (int i = 0; i < dtTemplate.Rows.Count; i++)
								{
									if (Convert.ToString(dtTemplate.Rows[i]["5003"]).Contains("NA"))
									{
										dtTemplate.Rows[i]["5005"] = "NA";
									}
								}
							}
						}

						double dBuyAverage = 0;
						// For 10X versions that still have column 5044, market value and P&L are
						// recomputed from the refreshed column 8. An NA buy average counts as 0
						// here. With LTP 100 and quantity 15, both columns become 1500.00.
						if (GenericConfigManager.MANAGER_VERSION_10X_LIST.ContainsKey(strManagerVersion))
						{
							if (dtTemplate.Columns.Contains("5044"))
							{
								for (int i = 0; i < dtTemplate.Rows.Count; i++)
								{
									int iPOOLAvailable = 0;
									int iRecvAvailable = 0;
									int iDEMATAvailabl = 0;
									dBuyAverage = 0;
									dLTPC = 0;
									if (!Convert.ToString(dtTemplate.Rows[i]["5030".ToString()]).Contains("NA"))
										iPOOLAvailable = Convert.ToInt32(dtTemplate.Rows[i]["5030".ToString()]);
									if (!Convert.ToString(dtTemplate.Rows[i]["5003".ToString()]).Contains("NA"))
										iDEMATAvailabl = Convert.ToInt32(dtTemplate.Rows[i]["5003".ToString()]);
									if (!Convert.ToString(dtTemplate.Rows[i]["5007".ToString()]).Contains("NA"))
										iRecvAvailable = Convert.ToInt32(dtTemplate.Rows[i]["5007".ToString()]);

									if (!Convert.ToString(dtTemplate.Rows[i]["5043"]).Contains("NA"))
										dBuyAverage = Convert.ToDouble(dtTemplate.Rows[i]["5043"].ToString());
									if (!Convert.ToString(dtTemplate.Rows[i]["8"]).Contains("NA"))
										dLTPC = Convert.ToDouble(Convert.ToString(dtTemplate.Rows[i]["8"]));

									string sTotalValueInMkt = Convert.ToDouble(dLTPC * (iDEMATAvailabl + iPOOLAvailable + iRecvAvailable)).ToString("F2");
									string sPNLAmount = Convert.ToDouble((dLTPC - dBuyAverage) * (iDEMATAvailabl + iPOOLAvailable + iRecvAvailable)).ToString("F2");
									dtTemplate.Rows[i]["5045"] = sTotalValueInMkt;
									dtTemplate.Rows[i]["5046"] = sPNLAmount;
								}
							}
						}
					}
				}
			}
			catch (Exception objEx)
			{
				// The null result discards the table, but the caller's template may already carry
				// the column changes and rows added before the failure.
				ErrorLog.WriteLog("Reports.cs", "GetStockView", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, objEx);
				return null;
			}
			// On success the caller receives its own template instance.
			return dtTemplate;
		}

		/// <summary>
		/// Returns one of two views of the holdings rows. With calldatat 0 it gives the NSE, BSE
		/// and MSE rows, at most one per run of equal ISINs. With any other value it gives the
		/// COMBINED rows. The connection is used only when Redis is off or returns no data, and any
		/// exception gives null.
		/// </summary>
		public static DataTable GetMyHolding(int calldatat , string strODINConnection, string strUserId, string strGroupId, int intExchange, string strSymbol, string strISINCode, DataTable dtTemplate, string strManagerVersion, string allowedExch, string strODINFeedConnection, int iVal, bool IsHTMLTabletDevice = false, bool IsHTMLMobileDevice = false, string ReqProduct = "", string strUserCode="", string sManagerInstId="")
		{
			string[] arrAllowedExch;
			DataTable dt = null;
			DataTable dt873 = null;
			DataTable dtEQ  = null;
			try
			{
				// Redis is tried first when enabled. A null result falls back to the stored
				// procedure.
				if (ConfigManager.USER_DATA_IN_REDIS_FLAG == "ON")
					dt = GetStockViewDataFromRedis(strUserId, strGroupId, strUserCode, intExchange, strSymbol, strISINCode, sManagerInstId);

				if(dt == null)
				{
					Database objDatabase = DatabaseFactory.CreateDatabase(strODINConnection, true);
					DataSet dsReport = objDatabase.ExecuteDataSet("stp_GenerateClientDPReceivableView", strUserId, strGroupId, intExchange, strSymbol, strISINCode, 0);
					dt = dsReport.Tables[0];
				}
				
				DataRowCollection dtRows = dt.Rows;
				string strCurrentISIN = "";

				dt873 = new DataTable();
				dtEQ = new DataTable();
				// Clone copies only the schema, so both result tables start empty with the
				// source's columns.
				dt873 = dt.Clone(); 
				dtEQ = dt.Clone();
				// The allowed list is split on commas for HTML5 requests and on "$" otherwise.
				if (!string.IsNullOrEmpty(ReqProduct) && ReqProduct == "HTML5")
					arrAllowedExch = allowedExch.Split(',');
				else
					arrAllowedExch = allowedExch.Split('$');

				foreach (DataRow drReport in dtRows)
				{
					if (drReport["sExchange"].ToString().Trim() == "COMBINED")
					{
						// COMBINED rows are checked with a substring test on the whole allowedExch
						// string, not against the split entries.
						if (allowedExch.Contains(drReport["sExchange"].ToString().Trim()))
						{
							dtEQ.Rows.Add(drReport.ItemArray);
						}
					}
					// The current ISIN changes only when a row is added or its exchange is none of
					// NSE, BSE and MSE. With allowed "BSE", an NSE row for ISIN A is skipped and
					// the next BSE row for A is still added. A COMBINED row with a new ISIN claims
					// that ISIN, so NSE, BSE or MSE rows directly after it for the same ISIN are
					// skipped.
					if (drReport["sISINCode"].ToString().Trim() != strCurrentISIN)
					{
						if (drReport["sExchange"].ToString().Trim() == "NSE")
						{
							int arrExchIndex = Array.IndexOf(arrAllowedExch, drReport["sExchange"].ToString().Trim());
							if (arrExchIndex > -1)
							{
								strCurrentISIN = drReport["sISINCode"].ToString().Trim();
								dt873.Rows.Add(drReport.ItemArray);
							}
						}
						else if (drReport["sExchange"].ToString().Trim() == "BSE")
						{
							int arrExchIndex = Array.IndexOf(arrAllowedExch, drReport["sExchange"].ToString().Trim());
							if (arrExchIndex > -1)
							{
								strCurrentISIN = drReport["sISINCode"].ToString().Trim();
								dt873.Rows.Add(drReport.ItemArray);
							}
						}
						else if (drReport["sExchange"].ToString().Trim() == "MSE")
						{
							int arrExchIndex = Array.IndexOf(arrAllowedExch, drReport["sExchange"].ToString().Trim());
							if (arrExchIndex > -1)
							{
								strCurrentISIN = drReport["sISINCode"].ToString().Trim();
								dt873.Rows.Add(drReport.ItemArray);
							}
						}
						else
						{
							strCurrentISIN = drReport["sISINCode"].ToString().Trim();
						}
					}
				}
			}
			catch (Exception objEx)
			{
				ErrorLog.WriteLog("Reports.cs", "GetStockView", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, objEx);
				return null;
			}
			if(calldatat == 0)
				return dt873;
			else
				return dtEQ;
		}

		/// <summary>
		/// Returns 0 when the value is null, DBNull, empty or not an integer, because TryParse
		/// leaves the result at 0 on failure.
		/// </summary>
		private static int ToIntOrZero(object value)
		{
			int iResult;
			int.TryParse(Convert.ToString(value), out iResult);
			return iResult;
		}

	}
}
