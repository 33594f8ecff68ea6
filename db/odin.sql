-- ODIN (OM) database: the dealers and manager version of the charts site's RMS requests, and the trading library's scrip master
DROP DATABASE IF EXISTS odin;
CREATE DATABASE odin CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'backend'@'localhost' IDENTIFIED BY 'backend';
CREATE USER IF NOT EXISTS 'backend'@'127.0.0.1' IDENTIFIED BY 'backend';
GRANT ALL ON odin.* TO 'backend'@'localhost';
GRANT ALL ON odin.* TO 'backend'@'127.0.0.1';
USE odin;

-- encryptedPwd: the dealer's password as the manager keeps it for an MPIN login (gzip)
CREATE TABLE tbl_DealerCode (sUserId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL, sDealerCode VARCHAR(6) NOT NULL, sGroupCode VARCHAR(6) NOT NULL,
  encryptedPwd VARBINARY(200) NULL, PRIMARY KEY (sUserId, sGroupId));
INSERT INTO tbl_DealerCode VALUES ('DEALER1', 'GRP1', 'D00001', 'G00001', NULL), ('TRADER1', 'GRP1', 'D00002', 'G00001', 0x1f8b08000000000002030b294a4c493534320600d453521b08000000),
 ('RESTUSER', 'GRP1', 'D00003', 'G00001', NULL);

-- the OM database's settings: DP_POOL_PRIORITY 0 the pool stock is sold before the DP stock, COLL_BLOCK_LOGIC the collateral block logic
CREATE TABLE tbl_Setting (sName VARCHAR(50) PRIMARY KEY, sValue VARCHAR(50) NOT NULL);
INSERT INTO tbl_Setting VALUES ('DP_POOL_PRIORITY', '0'), ('COLL_BLOCK_LOGIC', '0');

CREATE TABLE tbl_ManagerVersion (nVersionNumber VARCHAR(20) NOT NULL);
INSERT INTO tbl_ManagerVersion VALUES ('10.0.0.5');

DELIMITER //
CREATE PROCEDURE stp_GetDealerCodeDetails(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT d.sDealerCode, d.sGroupCode FROM tbl_DealerCode d WHERE d.sUserId = sUserId AND d.sGroupId = sGroupId;
END //
DELIMITER ;

-- ---------------------------------------------------------------- trading library
-- the scrip master: nMarketSegmentId is the mapped segment id, nSegmentId the normal one that the lookups ask by;
-- nExpiryDate counts seconds from 1 Jan 1980, prices are in paise
CREATE TABLE tbl_ScripMaster (nSegmentId INT NOT NULL, nMarketSegmentId INT NOT NULL, nToken INT NOT NULL, sSymbol VARCHAR(50) NOT NULL,
  sSeries VARCHAR(10) NOT NULL DEFAULT 'XX', nExpiryDate INT NOT NULL DEFAULT 0, sOptionType VARCHAR(2) NOT NULL DEFAULT 'XX',
  nStrikePrice INT NOT NULL DEFAULT -1, nRegularLot INT NOT NULL, nPriceTick INT NOT NULL, nPriceBdAttribute INT NOT NULL DEFAULT 100,
  sInstrumentName VARCHAR(10) NOT NULL DEFAULT '', sSecurityDesc VARCHAR(100) NOT NULL DEFAULT '', ISINCode VARCHAR(12) NOT NULL DEFAULT '',
  nFIIFlag INT NOT NULL DEFAULT 0, nMarginTypeIndicator INT NOT NULL DEFAULT 0, sGlobalNormalFlag VARCHAR(2) NOT NULL DEFAULT '0',
  SPOS VARCHAR(4) NOT NULL DEFAULT '0', SPOSTYPE VARCHAR(4) NOT NULL DEFAULT '0', nBasePrice INT NOT NULL DEFAULT 0, nPriceNum INT NOT NULL DEFAULT 1,
  nPriceDen INT NOT NULL DEFAULT 1, nGeneralNum INT NOT NULL DEFAULT 1, nGeneralDen INT NOT NULL DEFAULT 1, PRIMARY KEY (nMarketSegmentId, nToken));
INSERT INTO tbl_ScripMaster (nSegmentId, nMarketSegmentId, nToken, sSymbol, sSeries, nExpiryDate, sOptionType, nStrikePrice, nRegularLot,
  nPriceTick, nPriceBdAttribute, sInstrumentName, sSecurityDesc, ISINCode) VALUES
 (1, 1, 1594, 'INFY', 'EQ', 0, 'XX', -1, 1, 5, 100, '', 'INFOSYS LIMITED', 'INE009A01021'),
 (1, 1, 22, 'ACC', 'EQ', 0, 'XX', -1, 1, 5, 100, '', 'ACC LIMITED', 'INE012A01025'),
 (3, 8, 500209, 'INFY', 'A', 0, 'XX', -1, 1, 5, 100, '', 'INFOSYS LTD', 'INE009A01021'),
 (2, 2, 35001, 'NIFTY', 'XX', 1483056000, 'XX', -1, 75, 5, 100, 'FUTIDX', 'NIFTY 30DEC2026', ''),
 (2, 2, 35002, 'NIFTY', 'XX', 1483056000, 'CE', 2400000, 75, 5, 100, 'OPTIDX', 'NIFTY 30DEC2026 CE 24000', ''),
 (13, 2048, 8001, 'USDINR', 'XX', 1482969600, 'XX', -1, 1, 25, 10000000, 'FUTCUR', 'USDINR 29DEC2026', ''),
 (5, 16, 430001, 'GOLD', 'XX', 1482883200, 'XX', -1, 1, 100, 100, 'FUTCOM', 'GOLD 28DEC2026', '');

DELIMITER //
-- scrips of a segment (normal id) matching the given fields; an empty field, "0" or 0 matches any value, but for the instrument:
-- an empty one is the cash market's, unless a token names the scrip
CREATE PROCEDURE stp_SymbolLookUpforLanteTor(IN nSegmentId INT, IN sInstrumentName VARCHAR(10), IN sToken VARCHAR(20), IN sSymbol VARCHAR(50),
  IN sSeries VARCHAR(10), IN sExpiryDate VARCHAR(20), IN sStrikePrice VARCHAR(20), IN sOptionType VARCHAR(2), IN cTradeable CHAR(1),
  IN sSecurityDesc VARCHAR(100))
BEGIN
  SELECT s.sSymbol, s.sSeries, s.nExpiryDate, s.nMarketSegmentId, s.sOptionType, s.nStrikePrice, s.nToken, s.nRegularLot, s.nPriceTick,
         s.nPriceBdAttribute, s.sInstrumentName, s.sSecurityDesc, s.ISINCode, s.nFIIFlag, s.nMarginTypeIndicator, s.sGlobalNormalFlag,
         s.SPOS, s.SPOSTYPE
    FROM tbl_ScripMaster s
   WHERE s.nSegmentId = nSegmentId
     AND (s.sInstrumentName = IFNULL(sInstrumentName, '') OR (IFNULL(sInstrumentName, '') = '' AND IFNULL(sToken, '0') NOT IN ('', '0')))
     AND (IFNULL(sToken, '0') IN ('', '0') OR s.nToken = sToken)
     AND (IFNULL(sSymbol, '') = '' OR s.sSymbol = sSymbol)
     AND (IFNULL(sSeries, '') = '' OR s.sSeries = sSeries)
     AND (IFNULL(sExpiryDate, '0') IN ('', '0')
          OR UPPER(DATE_FORMAT(TIMESTAMPADD(SECOND, s.nExpiryDate, '1980-01-01'), '%d%b%Y')) = UPPER(sExpiryDate))
     AND (IFNULL(sStrikePrice, '0') IN ('', '0') OR s.nStrikePrice = sStrikePrice)
     AND (IFNULL(sOptionType, '') = '' OR s.sOptionType = sOptionType)
   ORDER BY s.nToken;
END //
DELIMITER ;

DELIMITER //
-- the base price (paise) of a scrip of the scrip master: its previous close
CREATE PROCEDURE stp_GetBasePriceFromScripMaster(IN nMarketSegmentId INT, IN nToken INT)
BEGIN
  SELECT s.nBasePrice FROM tbl_ScripMaster s WHERE s.nMarketSegmentId = nMarketSegmentId AND s.nToken = nToken;
END //
DELIMITER ;

-- margin plus parameters of an instrument of a segment (mapped id) for a product type; percentages in hundredths of a percent
CREATE TABLE tbl_MarginPlusParams (nMarketSegmentId INT NOT NULL, sInstrumentName VARCHAR(10) NOT NULL, sProductType VARCHAR(5) NOT NULL,
  nMinDiffTriggerPricePercentage INT NOT NULL, nMinDiffLimitPricePercentage INT NOT NULL, nMinDiffLimitTriggerPricePercentage INT NOT NULL,
  nDPRValidationOn INT NOT NULL, nDPRPercentage INT NOT NULL, nTradingAllowed INT NOT NULL, nProductType INT NOT NULL, nProfitPricePercentage INT NOT NULL,
  nWarningPercent INT NOT NULL DEFAULT 0, PRIMARY KEY (nMarketSegmentId, sInstrumentName, sProductType));
INSERT INTO tbl_MarginPlusParams VALUES
 (1, '', 'MP', 100, 50, 25, 1, 2000, 1, 4, 300, 0),
 (2, 'FUTIDX', 'MP', 150, 75, 25, 1, 1000, 1, 4, 300, 0),
 (2, 'OPTIDX', 'MP', 200, 100, 25, 1, 1000, 1, 4, 300, 0);
UPDATE tbl_ScripMaster SET nBasePrice = 149000 WHERE nToken IN (1594, 500209);
UPDATE tbl_ScripMaster SET nBasePrice = 2400000 WHERE nToken = 35001;

DELIMITER //
-- the margin plus parameters of a scrip; nIsMatching 0 when the scrip or its instrument has none
CREATE PROCEDURE stp_ComputeMarginPlus(IN sToken VARCHAR(20), IN nMarketSegmentId INT, IN sInstrumentName VARCHAR(10), IN sSymbol VARCHAR(50),
  IN sSeries VARCHAR(10), IN sExpiryDate VARCHAR(20), IN sStrikePrice VARCHAR(20), IN sOptionType VARCHAR(2), IN nFetchStrike DOUBLE, IN sProductType VARCHAR(5))
BEGIN
  SELECT IF(p.nMarketSegmentId IS NULL, 0, 1) AS nIsMatching, s.nPriceBdAttribute AS nDecimalLocator, s.nBasePrice, p.nMinDiffTriggerPricePercentage,
         p.nMinDiffLimitPricePercentage, p.nDPRValidationOn, p.nDPRPercentage, s.nPriceTick AS PriceTick, IF(s.nExpiryDate > 0, 1, 0) AS ExpiryValue,
         IF(s.nStrikePrice > 0, 1, 0) AS StrikePriceValue, p.nTradingAllowed, p.nMinDiffLimitTriggerPricePercentage, p.nProductType, p.nProfitPricePercentage
    FROM tbl_ScripMaster s
    LEFT JOIN tbl_MarginPlusParams p ON p.nMarketSegmentId = s.nMarketSegmentId AND p.sInstrumentName = s.sInstrumentName AND p.sProductType = sProductType
   WHERE s.nMarketSegmentId = nMarketSegmentId AND s.nToken = sToken;
END //

-- table 0: the underlying of an option (the same symbol's cash or index scrip of the underlying segment, as FindUnderlyingSegmentID
-- maps NSE and BSE derivatives; else the future of the same expiry) and its warning percentage;
-- table 1: the strikes (rupees) of the options of the same expiry
CREATE PROCEDURE stp_MarginPlusParamForOptions(IN sToken VARCHAR(20), IN nMarketSegmentId INT, IN sInstrumentName VARCHAR(10), IN sSymbol VARCHAR(50),
  IN sExpiryDate VARCHAR(20), IN cFlag CHAR(1))
BEGIN
  SELECT IFNULL(u.nToken, f.nToken) AS nAssetToken, IFNULL(p.nWarningPercent, 0) AS nWarningPercent
    FROM tbl_ScripMaster o
    LEFT JOIN tbl_ScripMaster u ON u.nSegmentId = CASE o.nSegmentId WHEN 2 THEN 1 WHEN 4 THEN 3 END AND u.sSymbol = o.sSymbol AND u.nExpiryDate = 0
    LEFT JOIN tbl_ScripMaster f ON f.nMarketSegmentId = o.nMarketSegmentId AND f.sSymbol = o.sSymbol
     AND f.nExpiryDate = o.nExpiryDate AND f.sInstrumentName LIKE 'FUT%'
    LEFT JOIN tbl_MarginPlusParams p ON p.nMarketSegmentId = o.nMarketSegmentId AND p.sInstrumentName = o.sInstrumentName AND p.sProductType = 'MP'
   WHERE o.nMarketSegmentId = nMarketSegmentId AND o.nToken = sToken;
  SELECT CAST(ROUND(o.nStrikePrice / o.nPriceBdAttribute, 2) + 0 AS CHAR) AS StrikePrice
    FROM tbl_ScripMaster s JOIN tbl_ScripMaster o ON o.nMarketSegmentId = s.nMarketSegmentId AND o.sSymbol = s.sSymbol
     AND o.nExpiryDate = s.nExpiryDate AND o.sInstrumentName = s.sInstrumentName
   WHERE s.nMarketSegmentId = nMarketSegmentId AND s.nToken = sToken ORDER BY o.nStrikePrice;
END //

DELIMITER ;

-- the ODIN manager's order messages (confirmations, modifications, cancellations, trades) of each client, as FormatOrderMessage reads them;
-- nMarketSegmentId mapped, prices in paise, times in seconds from 1 Jan 1980
CREATE TABLE tbl_OrderHistory (nId INT AUTO_INCREMENT PRIMARY KEY, sClientCode VARCHAR(50) NOT NULL, sAccountCode VARCHAR(30) NOT NULL,
  nMessageCode INT NOT NULL, nMarketSegmentId INT NOT NULL, nTokenNumber INT NOT NULL, sSymbol VARCHAR(50) NOT NULL, sSeries VARCHAR(10) NOT NULL DEFAULT '',
  sInstrumentName VARCHAR(10) NOT NULL DEFAULT '', nExpiryDate INT NOT NULL DEFAULT 0, nStrikePrice INT NOT NULL DEFAULT 0, sOptionType VARCHAR(2) NOT NULL DEFAULT '',
  nBuyOrSell INT NOT NULL, nTotalQuantity INT NOT NULL, nTotalQuantityRemaining INT NOT NULL DEFAULT 0, nQuantityTraded INT NOT NULL DEFAULT 0,
  nDisclosedQuantity INT NOT NULL DEFAULT 0, nPrice INT NOT NULL, nTriggerPrice INT NOT NULL DEFAULT 0, nDecimalLocator INT NOT NULL DEFAULT 100,
  nRegularLot INT NOT NULL DEFAULT 1, nOrderType INT NOT NULL DEFAULT 1, nMarket INT NOT NULL DEFAULT 0, nSL INT NOT NULL DEFAULT 0,
  nProductType INT NOT NULL DEFAULT 1, nOrderNumber BIGINT NOT NULL DEFAULT 0, nTradeNumber BIGINT NOT NULL DEFAULT 0, sExchTradeNumber VARCHAR(30) NOT NULL DEFAULT '',
  nTransactionTime INT NOT NULL, nTimeStamp INT NOT NULL, nErrorCode INT NOT NULL DEFAULT 0, sReasonString VARCHAR(200) NOT NULL DEFAULT '',
  sExchangeReplyText VARCHAR(200) NOT NULL DEFAULT '', nDay INT NOT NULL DEFAULT 1, nIOC INT NOT NULL DEFAULT 0, nGTC INT NOT NULL DEFAULT 0,
  nAON INT NOT NULL DEFAULT 0, nATO INT NOT NULL DEFAULT 0, nGoodTillDays INT NOT NULL DEFAULT 0, nPreMarket INT NOT NULL DEFAULT 0, nMF INT NOT NULL DEFAULT 0,
  nBookType INT NOT NULL DEFAULT 1, nLegIndicator INT NOT NULL DEFAULT 0, nAlgoFlag INT NOT NULL DEFAULT 0, nFrozen INT NOT NULL DEFAULT 0,
  nMatchedInd INT NOT NULL DEFAULT 0, cCoverUncover CHAR(1) NOT NULL DEFAULT 'V', nFirstLegPrice INT NOT NULL DEFAULT 0, nSecondLegPrice INT NOT NULL DEFAULT 0,
  nGenNum INT NOT NULL DEFAULT 1, nGenDen INT NOT NULL DEFAULT 1, nPriceNum INT NOT NULL DEFAULT 1, nPriceDen INT NOT NULL DEFAULT 1,
  nProfitOrderPrice INT NOT NULL DEFAULT 0, nSLLimitPrice INT NOT NULL DEFAULT 0, nSLTriggerPrice INT NOT NULL DEFAULT 0, nSLMarketFlag INT NOT NULL DEFAULT 0,
  nSLJumpPrice INT NOT NULL DEFAULT 0, nLTPJumpPrice INT NOT NULL DEFAULT 0, sExchange VARCHAR(10) NOT NULL DEFAULT '', sProductType VARCHAR(5) NOT NULL DEFAULT '');
INSERT INTO tbl_OrderHistory (sClientCode, sAccountCode, nMessageCode, nMarketSegmentId, nTokenNumber, sSymbol, sSeries, nBuyOrSell, nTotalQuantity,
  nTotalQuantityRemaining, nQuantityTraded, nPrice, nOrderNumber, nTradeNumber, nTransactionTime, nTimeStamp, sExchange, sProductType) VALUES
 ('TRADER1', '100000000101', 2073, 1, 22, 'ACC', 'EQ', 1, 5, 5, 0, 210000, 1100000000000001, 0, 1480000000, 1480000000, 'NSE', 'D'),
 ('TRADER1', '100000000101', 2222, 1, 22, 'ACC', 'EQ', 1, 5, 0, 5, 210000, 1100000000000001, 50000001, 1480000060, 1480000060, 'NSE', 'D');

CREATE TABLE tbl_Brokerage (nMarketSegmentId INT PRIMARY KEY, cExchange VARCHAR(10) NOT NULL, nBrokeragePercent INT NOT NULL, nFlatValue INT NOT NULL,
  nMinFlatValue INT NOT NULL);
INSERT INTO tbl_Brokerage VALUES (1048576, 'ADX', 15, 0, 100000), (524288, 'DFM', 15, 0, 100000);

DELIMITER //
-- a client's order messages, oldest first; the account code (order id) filters when given, and so do the time from which (0 any),
-- the period from date to date (0 any), the status ('A' all, 'T' the trades, another the order messages), symbol, product type, exchange and, when the SOR flag is 1,
-- the smart orders (those with a smart order id, nSecondLegPrice)
CREATE PROCEDURE stp_GetOrderHistoryByClient(IN sAccountCodeFilter VARCHAR(30), IN sClientCode VARCHAR(50), IN nFromTime INT, IN cStatus CHAR(1),
  IN nFromDate INT, IN nToDate INT, IN n3 INT, IN n4 INT, IN sSymbol VARCHAR(50), IN sProductType VARCHAR(5), IN sExchange VARCHAR(20), IN nIsSOR INT, IN sOrderId VARCHAR(30))
BEGIN
  SELECT h.*, '' AS sDealerCode, 0 AS nUserID, 0 AS nProOrClient, '' AS sParticipantCode, '' AS sCPBrokerCode, '' AS sRemarks,
         h.nQuantityTraded AS nQuantityTradedToday, '' AS cOpenClose, '' AS cGiveUpFlag, 0 AS nCALevel, NOW() AS dCurrentTime, 0 AS nTableId,
         '' AS sAmoID, '' AS sGroupAdminCode, '' AS sClientDealerCode, '' AS sLegInfo, 0 AS nPriceDiff, '' AS sQtyUnit,
         0 AS nHandInst, 0 AS nOMSId, '' AS sBookingRef, '' AS sInitiatorDealerId, '' AS sModifiedDealerId, '' AS cRefreshOrderRequest,
         0 AS nBracketOrderId
    FROM tbl_OrderHistory h
   WHERE h.sClientCode = sClientCode AND (IFNULL(sOrderId, '') = '' OR h.sAccountCode = sOrderId)
     AND (IFNULL(sSymbol, '') = '' OR h.sSymbol = sSymbol) AND h.nTransactionTime >= IFNULL(nFromTime, 0)
     AND (IFNULL(nFromDate, 0) = 0 OR h.nTransactionTime BETWEEN nFromDate AND nToDate)
     AND (IFNULL(cStatus, 'A') IN ('', 'A') OR (cStatus = 'T') = (h.nMessageCode = 2222))
     AND (IFNULL(sProductType, '') = '' OR h.sProductType = sProductType) AND (IFNULL(sExchange, '') = '' OR h.sExchange = sExchange)
     AND (IFNULL(nIsSOR, 0) = 0 OR h.nSecondLegPrice <> 0)
   ORDER BY h.nTransactionTime, h.nId;
END //

CREATE PROCEDURE stp_GetBrokerageDetails()
BEGIN
  SELECT b.nMarketSegmentId, b.cExchange, b.nBrokeragePercent, b.nFlatValue, b.nMinFlatValue FROM tbl_Brokerage b;
END //
DELIMITER ;

-- the manager's good-till-date orders and the days each was carried; the alerts' numbers of each user
CREATE TABLE tbl_GTDOrder (nGTDOrderId INT PRIMARY KEY, sUserId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL, nMarketSegmentId INT NOT NULL,
  sSymbol VARCHAR(50) NOT NULL, nBuyOrSell INT NOT NULL, nQuantity INT NOT NULL, nPrice INT NOT NULL, dtFrom DATE NOT NULL, dtTo DATE NOT NULL,
  sStatus VARCHAR(20) NOT NULL);
CREATE TABLE tbl_GTDOrderDay (nGTDOrderId INT NOT NULL, dtDate DATE NOT NULL, nQuantityTraded INT NOT NULL, sStatus VARCHAR(20) NOT NULL,
  PRIMARY KEY (nGTDOrderId, dtDate));
INSERT INTO tbl_GTDOrder VALUES (7001, 'TRADER1', 'GRP1', 2, 'NIFTY', 2, 75, 2420000, CURRENT_DATE - INTERVAL 1 DAY, CURRENT_DATE + INTERVAL 4 DAY, 'PENDING');
INSERT INTO tbl_GTDOrderDay VALUES (7001, CURRENT_DATE - INTERVAL 1 DAY, 0, 'PENDING'), (7001, CURRENT_DATE, 0, 'PENDING');
CREATE TABLE tbl_UserAlertNumber (sUserCode VARCHAR(20) NOT NULL, nAlertNo INT NOT NULL, dtCreated DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (sUserCode, nAlertNo));

DELIMITER //
-- a page of the user's GTD orders of a segment (0 any) placed between two dates (dd/MM/yyyy or yyyy-MM-dd)
CREATE PROCEDURE stp_GTDOrderBook(IN iSelect INT, IN sGroupId VARCHAR(50), IN sUserId VARCHAR(50), IN sMarketSegId VARCHAR(20), IN sFromDate VARCHAR(20),
  IN sToDate VARCHAR(20), IN sSegmentId VARCHAR(20), IN iPage INT, IN iRecords INT)
BEGIN
  DECLARE dFrom DATE DEFAULT IF(IFNULL(sFromDate, '') = '', '1980-01-01', COALESCE(STR_TO_DATE(sFromDate, '%d/%m/%Y'), STR_TO_DATE(sFromDate, '%Y-%m-%d')));
  DECLARE dTo DATE DEFAULT IF(IFNULL(sToDate, '') = '', '2999-12-31', COALESCE(STR_TO_DATE(sToDate, '%d/%m/%Y'), STR_TO_DATE(sToDate, '%Y-%m-%d')));
  DECLARE nSkip INT DEFAULT GREATEST(IFNULL(iPage, 1) - 1, 0) * IFNULL(NULLIF(iRecords, 0), 100);
  DECLARE nTake INT DEFAULT IFNULL(NULLIF(iRecords, 0), 100);
  SELECT g.* FROM tbl_GTDOrder g
   WHERE g.sUserId = sUserId AND g.sGroupId = sGroupId AND (IFNULL(sMarketSegId, '0') IN ('', '0') OR g.nMarketSegmentId = sMarketSegId)
     AND g.dtFrom BETWEEN dFrom AND dTo
   ORDER BY g.nGTDOrderId LIMIT nSkip, nTake;
END //

-- a page of the days of a GTD order, paged as the GTD order book
CREATE PROCEDURE stp_GTDOrderSummery(IN sGTDOrderId VARCHAR(20), IN iPage INT, IN iRecords INT)
BEGIN
  DECLARE nSkip INT DEFAULT GREATEST(IFNULL(iPage, 1) - 1, 0) * IFNULL(NULLIF(iRecords, 0), 100);
  DECLARE nTake INT DEFAULT IFNULL(NULLIF(iRecords, 0), 100);
  SELECT d.nGTDOrderId, DATE_FORMAT(d.dtDate, '%d/%m/%Y') AS dtDate, d.nQuantityTraded, d.sStatus FROM tbl_GTDOrderDay d
   WHERE d.nGTDOrderId = sGTDOrderId ORDER BY d.dtDate LIMIT nSkip, nTake;
END //

CREATE PROCEDURE stp_GTDOrderDetail(IN sGTDOrderId VARCHAR(20), IN sDate VARCHAR(20), IN iPage INT, IN iRecords INT)
BEGIN
  DECLARE nSkip INT DEFAULT GREATEST(IFNULL(iPage, 1) - 1, 0) * IFNULL(NULLIF(iRecords, 0), 100);
  DECLARE nTake INT DEFAULT IFNULL(NULLIF(iRecords, 0), 100);
  SELECT g.*, DATE_FORMAT(d.dtDate, '%d/%m/%Y') AS dtDate, d.nQuantityTraded, d.sStatus AS sDayStatus FROM tbl_GTDOrder g
    JOIN tbl_GTDOrderDay d ON d.nGTDOrderId = g.nGTDOrderId
   WHERE g.nGTDOrderId = sGTDOrderId
     AND d.dtDate = COALESCE(STR_TO_DATE(sDate, '%d/%m/%Y'), STR_TO_DATE(sDate, '%Y-%m-%d'))
   ORDER BY d.dtDate LIMIT nSkip, nTake;
END //

-- the trades of the order messages (code 2222) of a client between two dates, in a segment (0 any)
CREATE PROCEDURE stp_GetTradeHistory(IN nMarketSegmentId INT, IN dtFrom DATETIME, IN dtTo DATETIME, IN sUserId VARCHAR(50), IN cStatus CHAR(1),
  IN sGroupId VARCHAR(50), IN sSymbol VARCHAR(50))
BEGIN
  SELECT DATE_FORMAT(TIMESTAMPADD(SECOND, h.nTransactionTime, '1980-01-01'), '%d/%m/%Y %H:%i:%s') AS dtTradedTime, h.nOrderNumber AS nTradedOrderNumber,
         h.nTradeNumber, h.nMarketSegmentId, h.nTokenNumber AS nToken, h.sInstrumentName, h.sSymbol, h.sSeries,
         IF(h.nExpiryDate > 0, UPPER(DATE_FORMAT(TIMESTAMPADD(SECOND, h.nExpiryDate, '1980-01-01'), '%d%b%Y')), '') AS dtExpiryDate,
         IF(h.nStrikePrice > 0, h.nStrikePrice / h.nDecimalLocator, '') AS StrikePrice, h.sOptionType, IF(h.nMarket = 1, 'MKT', 'RL') AS Type,
         h.nOrderNumber, h.sAccountCode, IF(h.nBuyOrSell = 1, 'B', 'S') AS sBuyOrSell, h.nQuantityTraded AS nOriginalQuantity,
         h.nPrice / h.nDecimalLocator AS Price, h.sProductType, '' AS Settlor, h.nPreMarket, h.nMarket, h.nOrderType, h.nDecimalLocator,
         h.nLegIndicator, '' AS sSpreadSymbol, 0 AS nSpreadPrice, h.nSecondLegPrice, 0 AS nBracketOrderId
    FROM tbl_OrderHistory h
   WHERE h.nMessageCode = 2222 AND h.sClientCode = sUserId AND (IFNULL(nMarketSegmentId, 0) = 0 OR h.nMarketSegmentId = nMarketSegmentId)
     AND (IFNULL(sSymbol, '') = '' OR h.sSymbol = sSymbol)
     AND TIMESTAMPADD(SECOND, h.nTransactionTime, '1980-01-01') BETWEEN dtFrom AND dtTo + INTERVAL 1 DAY
   ORDER BY h.nTransactionTime;
END //

CREATE PROCEDURE stp_GetMaxAlertNumberLanteTor(IN sUserCode VARCHAR(20), IN sDay VARCHAR(50))
BEGIN
  SELECT CAST(IFNULL(MAX(a.nAlertNo), 0) AS SIGNED INTEGER) FROM tbl_UserAlertNumber a WHERE a.sUserCode = sUserCode AND DATE(a.dtCreated) = CURDATE();
END //
DELIMITER ;

-- the segments each dealer may trade (mapped segment id, 1 allowed), the manager's view of its users' logins
CREATE TABLE tbl_UserSegment (sUserId VARCHAR(50) NOT NULL, nMarketSegmentId INT NOT NULL, nValue INT NOT NULL, PRIMARY KEY (sUserId, nMarketSegmentId));
INSERT INTO tbl_UserSegment SELECT 'TRADER1', k.n, IF(k.n IN (1, 2, 8, 16, 2048), 1, 0) FROM (SELECT 1 AS n UNION SELECT 2 UNION SELECT 4 UNION SELECT 8
  UNION SELECT 16 UNION SELECT 64 UNION SELECT 256 UNION SELECT 512 UNION SELECT 1024 UNION SELECT 2048 UNION SELECT 4096 UNION SELECT 8192 UNION SELECT 16384
  UNION SELECT 32768 UNION SELECT 65536 UNION SELECT 262144 UNION SELECT 524288 UNION SELECT 1048576 UNION SELECT 8388608 UNION SELECT 134217728
  UNION SELECT 268435456 UNION SELECT 536870912 UNION SELECT 2097152) k;
INSERT INTO tbl_UserSegment SELECT 'RESTUSER', s.nMarketSegmentId, s.nValue FROM tbl_UserSegment s WHERE s.sUserId = 'TRADER1';

-- the news categories each dealer follows
-- the news categories of each dealer, under the news vendor's segment that gives them
CREATE TABLE tbl_UserNewsCategory (sUserCode VARCHAR(20) NOT NULL, nVendorSegmentId INT NOT NULL, nCategoryId INT NOT NULL, sCategoryName VARCHAR(50) NOT NULL,
  PRIMARY KEY (sUserCode, nVendorSegmentId, nCategoryId));
INSERT INTO tbl_UserNewsCategory VALUES ('D00002', 1, 1, 'Corporate Announcements'), ('D00002', 2, 3, 'Market Commentary');

DELIMITER //
-- table 0: the manager version; 1: dealer and group codes; 2: the allowed segments; 5: news; 6: the encrypted password
CREATE PROCEDURE stp_GetODINLoginRelatedDetails(IN sUserId VARCHAR(50))
BEGIN
  SELECT v.nVersionNumber FROM tbl_ManagerVersion v;
  SELECT d.sDealerCode, d.sGroupCode FROM tbl_DealerCode d WHERE d.sUserId = sUserId;
  SELECT s.nMarketSegmentId, s.nValue FROM tbl_UserSegment s WHERE s.sUserId = sUserId;
  SELECT 1 FROM DUAL WHERE 1 = 0;
  SELECT 1 FROM DUAL WHERE 1 = 0;
  SELECT n.nVendorSegmentId, n.nCategoryId, n.sCategoryName FROM tbl_UserNewsCategory n JOIN tbl_DealerCode d ON d.sDealerCode = n.sUserCode
   WHERE d.sUserId = sUserId ORDER BY n.nCategoryId;
  SELECT d.encryptedPwd FROM tbl_DealerCode d WHERE d.sUserId = sUserId AND d.encryptedPwd IS NOT NULL;
END //

CREATE PROCEDURE stp_GetMarketSegmentMaster()
BEGIN
  SELECT DISTINCT s.nMarketSegmentId, s.nMarketSegmentId AS nMask FROM tbl_UserSegment s;
END //

CREATE PROCEDURE stp_GetAllowedMarketSegments(IN sUserId VARCHAR(50), IN sGroupCode VARCHAR(20))
BEGIN
  SELECT s.nMarketSegmentId, s.nValue FROM tbl_UserSegment s WHERE s.sUserId = sUserId;
END //

CREATE PROCEDURE stp_GetUserExchangeAllowed(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT CAST(SUM(IF(s.nValue = 1, s.nMarketSegmentId, 0)) AS CHAR) AS nViewingSegmentId, SUM(IF(s.nValue = 1, s.nMarketSegmentId, 0)) AS nLoginSegmentId
    FROM tbl_UserSegment s WHERE s.sUserId = sUserId HAVING COUNT(*) > 0;
END //

-- the segments of a mask of mapped segment ids
CREATE PROCEDURE stp_MarketsAllowedForDiet(IN sViewingSegments VARCHAR(20))
BEGIN
  SELECT CAST(s.nMarketSegmentId AS CHAR) AS nMarketSegmentId, IF((CAST(sViewingSegments AS UNSIGNED) & s.nMarketSegmentId) <> 0, 'ON', 'OFF') AS nValue
    FROM (SELECT DISTINCT nMarketSegmentId FROM tbl_UserSegment) s;
END //
DELIMITER ;

-- ---------------------------------------------------------------- scrip lookups
-- the NIFTY index (instrument INDEX) and a banned scrip list
INSERT INTO tbl_ScripMaster (nSegmentId, nMarketSegmentId, nToken, sSymbol, sSeries, nRegularLot, nPriceTick, sInstrumentName, sSecurityDesc, nBasePrice) VALUES
 (1, 1, 26000, 'NIFTY', 'XX', 1, 5, 'INDEX', 'NIFTY 50', 2400000);
CREATE TABLE tbl_BannedSecurity (nMarketSegmentId INT NOT NULL, nToken INT NOT NULL, PRIMARY KEY (nMarketSegmentId, nToken));
INSERT INTO tbl_BannedSecurity VALUES (1, 22);

DELIMITER //
CREATE PROCEDURE stp_SymbolLookUpforAPI(IN nSegmentId INT, IN sInstrumentName VARCHAR(10), IN sToken VARCHAR(20), IN sSymbol VARCHAR(50),
  IN sSeries VARCHAR(10), IN sExpiryDate VARCHAR(20), IN sStrikePrice VARCHAR(20), IN sOptionType VARCHAR(2), IN cTradeable CHAR(1), IN sSecurityDesc VARCHAR(100))
BEGIN
  CALL stp_SymbolLookUpforLanteTor(nSegmentId, sInstrumentName, sToken, sSymbol, sSeries, sExpiryDate, sStrikePrice, sOptionType, cTradeable, sSecurityDesc);
END //

CREATE PROCEDURE stp_SymbolLookUpForBulkOrder(IN nSegmentId INT, IN sInstrumentName VARCHAR(10), IN sToken VARCHAR(20), IN sSymbol VARCHAR(50),
  IN sSeries VARCHAR(10), IN sExpiryDate VARCHAR(20), IN sStrikePrice VARCHAR(20), IN sOptionType VARCHAR(2), IN cTradeable CHAR(1), IN sSecurityDesc VARCHAR(100))
BEGIN
  CALL stp_SymbolLookUpforLanteTor(nSegmentId, sInstrumentName, sToken, sSymbol, sSeries, sExpiryDate, sStrikePrice, sOptionType, cTradeable, sSecurityDesc);
END //

CREATE PROCEDURE stp_SymbolLookUpforiWin(IN nSegmentId INT, IN sInstrumentName VARCHAR(10), IN sToken VARCHAR(20), IN sSymbol VARCHAR(50),
  IN sSeries VARCHAR(10), IN sExpiryDate VARCHAR(20), IN sStrikePrice VARCHAR(20), IN sOptionType VARCHAR(2), IN cTradeable CHAR(1), IN sSecurityDesc VARCHAR(100),
  IN nTradeable INT, IN nFromiWin INT)
BEGIN
  CALL stp_SymbolLookUpforLanteTor(nSegmentId, sInstrumentName, sToken, sSymbol, sSeries, sExpiryDate, sStrikePrice, sOptionType, cTradeable, sSecurityDesc);
END //

-- the choices of a scrip of a segment (normal id), instrument and symbol, narrowed by expiry, strike and option type when given:
-- tables 0-3 the series, expiries, strikes and option types; 4-9 the symbol, token, decimal locator, lot, tick and SPOS of the first scrip
CREATE PROCEDURE stp_ScripDetailsforLanteTor(IN sExchange VARCHAR(10), IN sInstrumentName VARCHAR(10), IN sSymbol VARCHAR(50), IN sExpiry VARCHAR(20),
  IN sStrikePrice VARCHAR(20), IN sFlag VARCHAR(5), IN sOptionType VARCHAR(2))
BEGIN
  CREATE TEMPORARY TABLE IF NOT EXISTS tmp_ScripChoice AS SELECT * FROM tbl_ScripMaster WHERE 1 = 0;
  DELETE FROM tmp_ScripChoice;
  INSERT INTO tmp_ScripChoice SELECT s.* FROM tbl_ScripMaster s
   WHERE s.nSegmentId = sExchange AND s.sInstrumentName = IF(IFNULL(sInstrumentName, '') = 'EQUITIES', '', IFNULL(sInstrumentName, '')) AND s.sSymbol = sSymbol
     AND (IFNULL(sExpiry, '') IN ('', '0') OR UPPER(DATE_FORMAT(TIMESTAMPADD(SECOND, s.nExpiryDate, '1980-01-01'), '%d%b%Y')) = UPPER(sExpiry))
     AND (IFNULL(sStrikePrice, '') IN ('', '0') OR s.nStrikePrice / s.nPriceBdAttribute = sStrikePrice)
     AND (IFNULL(sOptionType, '') = '' OR s.sOptionType = sOptionType);
  SELECT DISTINCT c.sSeries AS Series FROM tmp_ScripChoice c;
  SELECT DISTINCT IF(c.nExpiryDate > 0, UPPER(DATE_FORMAT(TIMESTAMPADD(SECOND, c.nExpiryDate, '1980-01-01'), '%d%b%Y')), '01JAN2020') AS ExpiryDate FROM tmp_ScripChoice c;
  SELECT DISTINCT CAST(c.nStrikePrice / c.nPriceBdAttribute AS DECIMAL(18,2)) AS StrikePrice FROM tmp_ScripChoice c WHERE c.nStrikePrice > 0;
  SELECT DISTINCT c.sOptionType AS OptionType FROM tmp_ScripChoice c WHERE c.sOptionType <> 'XX';
  SELECT c.sSymbol FROM tmp_ScripChoice c ORDER BY c.nToken LIMIT 1;
  SELECT c.nToken FROM tmp_ScripChoice c ORDER BY c.nToken LIMIT 1;
  SELECT c.nPriceBdAttribute FROM tmp_ScripChoice c ORDER BY c.nToken LIMIT 1;
  SELECT c.nRegularLot FROM tmp_ScripChoice c ORDER BY c.nToken LIMIT 1;
  SELECT c.nPriceTick FROM tmp_ScripChoice c ORDER BY c.nToken LIMIT 1;
  SELECT c.SPOS FROM tmp_ScripChoice c ORDER BY c.nToken LIMIT 1;
END //

-- the token of a symbol's scrip (the token given, else the first one)
CREATE PROCEDURE stp_GetTokenSegmentMore(IN sSymbol VARCHAR(50), IN sToken VARCHAR(20))
BEGIN
  SELECT s.nToken FROM tbl_ScripMaster s WHERE s.sSymbol = sSymbol AND (IFNULL(sToken, '') IN ('', '0') OR s.nToken = sToken) ORDER BY s.nToken LIMIT 1;
END //

-- the underlying of a derivative: the future of the same symbol and expiry, else the symbol's cash scrip or index
CREATE PROCEDURE stp_GetUnderlyingTokenForLanteTor(IN sToken VARCHAR(20), IN sMarketSegmentId VARCHAR(20))
BEGIN
  SELECT u.nToken AS nAssetToken FROM tbl_ScripMaster d JOIN tbl_ScripMaster u ON u.sSymbol = d.sSymbol AND u.nToken <> d.nToken
     AND ((u.sInstrumentName LIKE 'FUT%' AND u.nExpiryDate = d.nExpiryDate AND d.sInstrumentName LIKE 'OPT%') OR u.sInstrumentName IN ('', 'INDEX'))
   WHERE d.nToken = sToken AND sMarketSegmentId IN (d.nSegmentId, d.nMarketSegmentId)
   ORDER BY u.sInstrumentName LIKE 'FUT%' DESC LIMIT 1;
END //

CREATE PROCEDURE stp_GetIndexScripMasterForLanteTor()
BEGIN
  SELECT s.nMarketSegmentId, s.nToken, s.sSymbol, s.sSecurityDesc FROM tbl_ScripMaster s WHERE s.sInstrumentName = 'INDEX' ORDER BY s.nToken;
END //

CREATE PROCEDURE stp_GetIndexScripMasterForSL()
BEGIN
  CALL stp_GetIndexScripMasterForLanteTor();
END //

-- the scrips of a spread contract: here none is seeded, so a token answers itself
CREATE PROCEDURE stp_GetTokensForSpreadContracts(IN nMarketSegmentId INT, IN sToken VARCHAR(20))
BEGIN
  SELECT s.nMarketSegmentId, s.nToken FROM tbl_ScripMaster s WHERE s.nMarketSegmentId = nMarketSegmentId AND s.nToken = sToken;
END //

CREATE PROCEDURE stp_OFSGetUnderlyingToken(IN sMarketSegmentId VARCHAR(20), IN sSymbol VARCHAR(50))
BEGIN
  DECLARE nAsset INT;
  SELECT s.nToken INTO nAsset FROM tbl_ScripMaster s WHERE s.nMarketSegmentId = sMarketSegmentId AND s.sSymbol = sSymbol AND s.sInstrumentName = '' LIMIT 1;
  SELECT nAsset;
END //

-- 1 when the scrip is banned
CREATE PROCEDURE stp_ODINCheckBannedSecurity(IN nMarketSegmentId INT, IN nToken INT)
BEGIN
  DECLARE nBanned INT;
  SELECT COUNT(*) INTO nBanned FROM tbl_BannedSecurity b WHERE b.nMarketSegmentId = nMarketSegmentId AND b.nToken = nToken;
  SELECT nBanned;
END //
DELIMITER ;

-- ---------------------------------------------------------------- scrip and reference data
-- the OTS cut-off prices of a scrip and each scrip's previous day
CREATE TABLE tbl_OTSCutOff (nMarketSegmentId INT NOT NULL, nToken INT NOT NULL, FloorPrice INT NOT NULL, CapPrice INT NOT NULL, SetPrice INT NOT NULL,
  IsCutOffAllowed INT NOT NULL, PRIMARY KEY (nMarketSegmentId, nToken));
INSERT INTO tbl_OTSCutOff VALUES (1, 1594, 140000, 160000, 150000, 1);
CREATE TABLE tbl_BhavCopy (nMarketSegmentId INT NOT NULL, nToken INT NOT NULL, PrevOpen INT NOT NULL, PrevHigh INT NOT NULL, PrevLow INT NOT NULL,
  PrevClose INT NOT NULL, PrevVolume INT NOT NULL, PrevValue BIGINT NOT NULL, FiftyTwoWeekHigh INT NOT NULL, FiftyTwoWeekLow INT NOT NULL,
  PRIMARY KEY (nMarketSegmentId, nToken));
INSERT INTO tbl_BhavCopy VALUES (1, 1594, 148000, 150500, 147500, 149000, 110000, 16390000000, 172000, 135000),
 (2, 35001, 2390000, 2405000, 2385000, 2400000, 4800, 11520000000, 2600000, 2100000);

DELIMITER //
-- a scrip's previous day (paise); its base price when no bhav copy row is kept
CREATE PROCEDURE stp_GetBhavCopyDataForLanteTor(IN nMarketSegmentId INT, IN sToken VARCHAR(20))
BEGIN
  SELECT IFNULL(b.PrevOpen, s.nBasePrice) AS PrevOpen, IFNULL(b.PrevHigh, s.nBasePrice) AS PrevHigh, IFNULL(b.PrevLow, s.nBasePrice) AS PrevLow,
         IFNULL(b.PrevClose, s.nBasePrice) AS PrevClose, IFNULL(b.PrevVolume, 0) AS PrevVolume, IFNULL(b.PrevValue, 0) AS PrevValue,
         IFNULL(b.FiftyTwoWeekHigh, 0) AS FiftyTwoWeekHigh, IFNULL(b.FiftyTwoWeekLow, 0) AS FiftyTwoWeekLow, 0 AS PrevOpenInterest
    FROM tbl_ScripMaster s LEFT JOIN tbl_BhavCopy b ON b.nMarketSegmentId = s.nSegmentId AND b.nToken = s.nToken
   WHERE nMarketSegmentId IN (s.nMarketSegmentId, s.nSegmentId) AND s.nToken = sToken LIMIT 1;
END //

-- the scrips whose symbol starts with the text
CREATE PROCEDURE stp_SearchScrips(IN sSymbol VARCHAR(50), IN nFlag INT)
BEGIN
  SELECT s.nMarketSegmentId, s.nToken, s.sSymbol, s.sSeries, s.sInstrumentName, s.sSecurityDesc FROM tbl_ScripMaster s
   WHERE s.sSymbol LIKE CONCAT(sSymbol, '%') ORDER BY s.sSymbol, s.nMarketSegmentId, s.nToken;
END //

CREATE PROCEDURE stp_GetOTSCutOffParams(IN nMarketSegmentId INT, IN nToken INT)
BEGIN
  SELECT o.FloorPrice, o.CapPrice, o.SetPrice, o.IsCutOffAllowed FROM tbl_OTSCutOff o
   WHERE nMarketSegmentId IN (o.nMarketSegmentId) AND o.nToken = nToken;
END //

CREATE PROCEDURE stp_GetScripDataForLanteTor(IN nMarketSegmentId INT, IN nToken INT)
BEGIN
  SELECT s.nPriceTick, s.nRegularLot, s.nPriceBdAttribute, s.sSymbol, s.sSeries, s.sInstrumentName FROM tbl_ScripMaster s
   WHERE nMarketSegmentId IN (s.nMarketSegmentId, s.nSegmentId) AND s.nToken = nToken LIMIT 1;
END //

-- the token of the reference rate (the currency future) of a cross-currency symbol
CREATE PROCEDURE stp_GetRefRateCrossCurForSymbol(IN sMarketSegmentId VARCHAR(20), IN sSymbol VARCHAR(50))
BEGIN
  DECLARE nRefToken INT;
  SELECT s.nToken INTO nRefToken FROM tbl_ScripMaster s WHERE sMarketSegmentId IN (s.nMarketSegmentId, s.nSegmentId) AND s.sSymbol = sSymbol
   AND s.sInstrumentName = 'FUTCUR' ORDER BY s.nExpiryDate LIMIT 1;
  SELECT nRefToken;
END //

CREATE PROCEDURE stp_GetRefRateCrossCurByToken(IN sMarketSegmentId VARCHAR(20), IN nToken INT)
BEGIN
  DECLARE nRefToken INT;
  SELECT r.nToken INTO nRefToken FROM tbl_ScripMaster s JOIN tbl_ScripMaster r ON r.sSymbol = s.sSymbol AND r.sInstrumentName = 'FUTCUR'
   WHERE sMarketSegmentId IN (s.nMarketSegmentId, s.nSegmentId) AND s.nToken = nToken ORDER BY r.nExpiryDate LIMIT 1;
  SELECT nRefToken;
END //
DELIMITER ;

-- the broker's messages to its users (SendMsgTime in UTC) and the price data of the market movement chart
CREATE TABLE tbl_AdminMessage (nId INT AUTO_INCREMENT PRIMARY KEY, sUserId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL, Message VARCHAR(500) NOT NULL,
  SendMsgTime DATETIME NOT NULL);
INSERT INTO tbl_AdminMessage (sUserId, sGroupId, Message, SendMsgTime) VALUES ('TRADER1', 'GRP1', 'Margin call due by 15:00', '2026-12-10 04:30:00');

DELIMITER //
CREATE PROCEDURE stp_GetAdminMessages(IN sUserId VARCHAR(50), IN n1 INT, IN sGroupId VARCHAR(50), IN n2 INT, IN n3 INT)
BEGIN
  SELECT a.nId AS MsgSrNo, DATE_FORMAT(a.SendMsgTime, '%Y-%m-%d %H:%i:%s') AS SendMsgTime, a.Message, 'B' AS MsgType FROM tbl_AdminMessage a
   WHERE a.sUserId = sUserId AND a.sGroupId = sGroupId ORDER BY a.nId DESC;
END //

CREATE PROCEDURE stp_GetScripDataForMarketMovement(IN nMarketSegmentId INT, IN nToken INT)
BEGIN
  SELECT s.nPriceNum, s.nPriceDen, 0 AS nAVMBuyMargin, 0 AS nAVMSellMargin, s.nRegularLot, s.nPriceBdAttribute FROM tbl_ScripMaster s
   WHERE nMarketSegmentId IN (s.nMarketSegmentId, s.nSegmentId) AND s.nToken = nToken LIMIT 1;
END //
DELIMITER ;

DELIMITER //
-- the reference rate (the nearest currency future's base price) of the currency scrips of <ScripDetails><Sequence SegmentId Token/></ScripDetails>
CREATE PROCEDURE stp_GetReferenceRateData(IN sScripXml TEXT)
BEGIN
  CALL feed.stp_ScripsOfXml(sScripXml);
  SELECT m.nMarketSegmentId, m.nToken, m.sSymbol, m.nBasePrice AS nReferenceRate, m.nPriceBdAttribute AS nDecimalLocator FROM feed.tmp_Scrip s
    JOIN tbl_ScripMaster m ON m.nMarketSegmentId = s.nMarketSegmentId AND m.nToken = s.nToken ORDER BY s.nOrder;
END //
DELIMITER ;
UPDATE tbl_ScripMaster SET nBasePrice = 832000000 WHERE nToken = 8001;

-- ---------------------------------------------------------------- holdings (stock view): demat, pool and receivable quantities
CREATE TABLE tbl_Holding (sUserId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL, sExchange VARCHAR(10) NOT NULL, nMarketSegmentId INT NOT NULL,
  nToken INT NOT NULL, sSymbol VARCHAR(50) NOT NULL, sSeries VARCHAR(10) NOT NULL, sISINCode VARCHAR(20) NOT NULL, nDPQty INT NOT NULL,
  nPoolQty INT NOT NULL DEFAULT 0, nRecvQty INT NOT NULL DEFAULT 0, nBuyAvgPrice DECIMAL(12, 2) NOT NULL DEFAULT 0,
  sBeneficiaryId VARCHAR(16) NOT NULL DEFAULT '', PRIMARY KEY (sUserId, sGroupId, sISINCode));
INSERT INTO tbl_Holding VALUES ('TRADER1', 'GRP1', 'NSE', 1, 1594, 'INFY', 'EQ', 'INE009A01021', 40, 10, 5, 1400.00, '1201090000012345'),
 ('TRADER1', 'GRP1', 'NSE', 1, 22, 'ACC', 'EQ', 'INE012A01025', 15, 0, 0, 2100.00, '1201090000012345'),
 ('RESTUSER', 'GRP1', 'BSE', 8, 500209, 'INFY', 'A', 'INE009A01021', 7, 0, 0, 1500.10, '1201090000067890');
-- the haircut (per cent) of each ISIN taken as collateral
CREATE TABLE tbl_ISINHairCut (sISINCode VARCHAR(20) PRIMARY KEY, nHairCutPercentage INT NOT NULL);
INSERT INTO tbl_ISINHairCut VALUES ('INE009A01021', 20), ('INE012A01025', 25);

DELIMITER //
-- a user's holdings of an exchange (0: all), symbol and ISIN (empty: all), valued at the last traded price of the feed;
-- with nCombine 0 each ISIN also has its COMBINED row (no token; its preferred MTM scrip and uploaded average price)
CREATE PROCEDURE stp_GenerateClientDPReceivableView(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN nExchange INT, IN sSymbol VARCHAR(50),
  IN sISINCode VARCHAR(20), IN nCombine INT)
BEGIN
  SELECT IF(c.bCombined, 'COMBINED', h.sExchange) AS sExchange, h.sISINCode, CAST(ROUND(IFNULL(t.nLastTradedPrice, 0) / 100, 2) AS CHAR) AS sLTP,
    CAST(h.nDPQty AS CHAR) AS sDPAvailable, '0' AS sDPBlock, CAST(h.nDPQty AS CHAR) AS sDPFree, CAST(ROUND(h.nDPQty * IFNULL(t.nLastTradedPrice, 0) / 100, 2) AS CHAR) AS sDPValue,
    CAST(h.nRecvQty AS CHAR) AS sRecvAvailable, '0' AS sRecvBlock, CAST(h.nRecvQty AS CHAR) AS sRecvFree, CAST(ROUND(h.nRecvQty * IFNULL(t.nLastTradedPrice, 0) / 100, 2) AS CHAR) AS sRecvValue,
    '0' AS sCurRecvAvailable, '0' AS sCurRecvBlock, '0' AS sCurvRecvFree, '0' AS sCurRecvValue,
    CAST(h.nPoolQty AS CHAR) AS sPOOLAvailable, '0' AS sPOOLBlock, CAST(h.nPoolQty AS CHAR) AS sPOOLFree, CAST(ROUND(h.nPoolQty * IFNULL(t.nLastTradedPrice, 0) / 100, 2) AS CHAR) AS sPOOLValue,
    CAST(h.nDPQty + h.nPoolQty + h.nRecvQty AS CHAR) AS sTotalAvailable, '0' AS sTotalBlock, CAST(h.nDPQty + h.nPoolQty + h.nRecvQty AS CHAR) AS sTotalFree,
    CAST(ROUND((h.nDPQty + h.nPoolQty + h.nRecvQty) * IFNULL(t.nLastTradedPrice, 0) / 100, 2) AS CHAR) AS sTotalValue,
    0 AS nSellOfToday, 0 AS nSellOfReceivables, 0 AS nSellOfDemat, 0 AS nSellOfPOOL, IF(c.bCombined, '', CAST(h.nToken AS CHAR)) AS nToken, h.sSeries, h.sSymbol,
    h.sSymbol AS sScripName, 0 AS nBenfAccNo, '0' AS sCollateralQty, '0' AS sCollateralPrice, '0' AS sHairCutPercentage, '0' AS sSecurityCollateral,
    '0' AS sCreditForSale, '0' AS sSARCollateralQty, '0' AS sSARSecurityCollateral, '0' AS sTotalSecurityCollateral, '0' AS sSARHairCutPercentage,
    '0' AS sCFSHairCutPercentage, '0' AS sPOOL_CollateralQty, '0' AS sPOOL_SecurityCollateral, '0' AS sPOOL_HairCutPercentage, '0' AS sPOOL_PledgeCollateralQty,
    '0' AS sPOOL_PledgeCollateral, '0' AS sDP_PledgeCollateralQty, '0' AS sDP_PledgeCollateral, '0' AS sPOOL_TradeBased_BlockedQty, '0' AS sShortSellQty,
    h.nBuyAvgPrice, 'B' AS sIndicator, h.sSymbol AS sSecurityDesc, CAST(h.nDPQty + h.nPoolQty AS CHAR) AS DPPOOLFree, h.nToken AS nPrefMTMToken,
    h.nMarketSegmentId AS nPrefMTMSegId, h.nMarketSegmentId AS nMktSegId, '' AS OthSegTkns, 0 AS nDPOrPoolPriority, h.nBuyAvgPrice AS nUploadedAvgBuyPrice,
    h.nToken AS nPreferredMTMToken, h.nMarketSegmentId AS nPreferredMTMMarketSegmentId
    FROM tbl_Holding h LEFT JOIN feed.tbl_TouchLine t ON t.nMarketSegmentId = h.nMarketSegmentId AND t.nToken = h.nToken
    JOIN (SELECT 0 AS bCombined UNION ALL SELECT 1) c ON c.bCombined = 0 OR nCombine = 0
   WHERE h.sUserId = sUserId AND h.sGroupId = sGroupId AND (nExchange = 0 OR h.nMarketSegmentId = nExchange)
     AND (IFNULL(sSymbol, '') = '' OR h.sSymbol = sSymbol) AND (IFNULL(sISINCode, '') = '' OR h.sISINCode = sISINCode)
   ORDER BY h.sSymbol, c.bCombined, h.sExchange;
END //
DELIMITER ;

-- ---------------------------------------------------------------- RMSQS requests: the transactions the RMS server has answered
CREATE TABLE tbl_RMSTransaction (sTransactionId VARCHAR(50) PRIMARY KEY, sDealerCode VARCHAR(10) NOT NULL, nTypeId INT NOT NULL);
DELIMITER //
CREATE PROCEDURE stp_GetTransactionTypeId(IN sTransactionId VARCHAR(50))
BEGIN
  SELECT CAST(IFNULL(MAX(t.nTypeId), 0) AS CHAR) AS nTypeId FROM tbl_RMSTransaction t WHERE t.sTransactionId = sTransactionId;
END //
DELIMITER ;

-- ---------------------------------------------------------------- funds view: each user's limits by line, per product
CREATE TABLE tbl_ClientFunds (sUserId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL, nLine INT NOT NULL, sSign VARCHAR(2) NOT NULL,
  sDescription VARCHAR(100) NOT NULL, nTrading DECIMAL(16, 2) NOT NULL, nIPO DECIMAL(16, 2) NOT NULL DEFAULT 0, nMF DECIMAL(16, 2) NOT NULL DEFAULT 0,
  PRIMARY KEY (sUserId, sGroupId, nLine));
INSERT INTO tbl_ClientFunds VALUES ('TRADER1', 'GRP1', 1, '', 'Opening Balance', 500000.00, 20000.00, 10000.00),
 ('TRADER1', 'GRP1', 2, '-', 'Margin Used', 125000.00, 0, 0), ('TRADER1', 'GRP1', 3, '=', 'Available Margin', 375000.00, 20000.00, 10000.00),
 ('RESTUSER', 'GRP1', 1, '', 'Opening Balance', 80000.00, 0, 0), ('RESTUSER', 'GRP1', 3, '=', 'Available Margin', 80000.00, 0, 0);

DELIMITER //
CREATE PROCEDURE stp_GenerateClientFundsView(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN nSegment INT, IN nPeriodicity INT, IN nFlag INT)
BEGIN
  SELECT f.sSign, f.sDescription, f.nTrading, f.nIPO, f.nMF, f.nTrading + f.nIPO + f.nMF AS nTotal FROM tbl_ClientFunds f
   WHERE f.sUserId = sUserId AND f.sGroupId = sGroupId ORDER BY f.nLine;
END //

-- the funds view of the REST API: one product's column ('' : trading)
CREATE PROCEDURE stp_RMSBasedStockWatchAndFundsView_RESTAPI(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN nSegment INT, IN nPeriodicity INT,
  IN nFlag INT, IN sProduct VARCHAR(20))
BEGIN
  SELECT f.sSign, f.sDescription, CASE sProduct WHEN 'IPO' THEN f.nIPO WHEN 'MF' THEN f.nMF ELSE f.nTrading END AS nAmount FROM tbl_ClientFunds f
   WHERE f.sUserId = sUserId AND f.sGroupId = sGroupId ORDER BY f.nLine;
END //
DELIMITER ;

-- ---------------------------------------------------------------- net position: each user's bought and sold quantities and values of the day
CREATE TABLE tbl_NetPosition (sUserId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL, nMarketSegmentId INT NOT NULL, nToken INT NOT NULL,
  sExchange VARCHAR(10) NOT NULL, sInstrumentName VARCHAR(10) NOT NULL, sSymbol VARCHAR(50) NOT NULL, sSeries VARCHAR(10) NOT NULL, nExpiryDate INT NOT NULL,
  nStrikePrice INT NOT NULL, sOptionType VARCHAR(2) NOT NULL, sProductType VARCHAR(5) NOT NULL, nBuyQuantity INT NOT NULL, nBuyValue DECIMAL(16, 2) NOT NULL,
  nSellQuantity INT NOT NULL, nSellValue DECIMAL(16, 2) NOT NULL, nRegularLot INT NOT NULL DEFAULT 1, nPriceTick INT NOT NULL DEFAULT 5,
  PRIMARY KEY (sUserId, sGroupId, nMarketSegmentId, nToken, sProductType));
INSERT INTO tbl_NetPosition VALUES ('TRADER1', 'GRP1', 1, 1594, 'NSE', 'EQUITIES', 'INFY', 'EQ', 0, -1, 'XX', 'M', 20, 30000.00, 5, 7600.00, 1, 5),
 ('TRADER1', 'GRP1', 2, 35001, 'NSE', 'FUTIDX', 'NIFTY', 'XX', 1483056000, -1, 'XX', 'M', 0, 0, 75, 1808250.00, 75, 5),
 ('RESTUSER', 'GRP1', 8, 500209, 'BSE', 'EQUITIES', 'INFY', 'A', 0, -1, 'XX', 'D', 10, 15000.00, 0, 0, 1, 5);
-- each position with its net quantity and value and its average prices (the procedures round them, the cache service does not),
-- and the price scaling of its scrip
CREATE VIEW vw_NetPosition AS
  SELECT p.*, p.nBuyQuantity - p.nSellQuantity AS nNetQuantity, p.nSellValue - p.nBuyValue AS nNetValue,
    IF(p.nBuyQuantity = p.nSellQuantity, 0, (p.nBuyValue - p.nSellValue) / (p.nBuyQuantity - p.nSellQuantity)) AS nAvgNetPrice,
    IF(p.nBuyQuantity = 0, 0, p.nBuyValue / p.nBuyQuantity) AS nAvgBuyPrice, IF(p.nSellQuantity = 0, 0, p.nSellValue / p.nSellQuantity) AS nAvgSellPrice,
    s.nPriceBdAttribute AS nDecimalLocator, s.nPriceNum, s.nPriceDen, s.nGeneralNum, s.nGeneralDen
    FROM tbl_NetPosition p LEFT JOIN tbl_ScripMaster s ON s.nMarketSegmentId = p.nMarketSegmentId AND s.nToken = p.nToken;

DELIMITER //
-- a user's positions of a product ('' : all), segment and token (0: all), with the net quantity, value and average prices
CREATE PROCEDURE stp_NetPositionRows(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN sProductType VARCHAR(5), IN nMarketSegmentId INT, IN nToken INT)
BEGIN
  SELECT p.nToken, p.nMarketSegmentId, p.sExchange, p.sInstrumentName, p.sSymbol, p.sSeries, p.nExpiryDate, p.nStrikePrice, p.sOptionType, p.nDecimalLocator,
    p.sProductType, p.nNetQuantity, ROUND(p.nAvgNetPrice, 2) AS nAvgNetPrice, p.nNetValue, p.nBuyQuantity, ROUND(p.nAvgBuyPrice, 2) AS nAvgBuyPrice, p.nBuyValue,
    p.nSellQuantity, ROUND(p.nAvgSellPrice, 2) AS nAvgSellPrice, p.nSellValue, p.nRegularLot, p.nPriceNum,
    p.nPriceDen, 0 AS nAVMBuyMargin, 0 AS nAVMSellMargin, p.nPriceTick, 0 AS nCFNetAvgPrice, 0 AS nCFBuyValue, 0 AS nCFSellValue, 0 AS nBrokerageValue,
    p.nMarketSegmentId AS nPreferredSegment, p.nToken AS nPreferredMTMToken
    FROM vw_NetPosition p
   WHERE p.sUserId = sUserId AND p.sGroupId = sGroupId AND (IFNULL(sProductType, '') = '' OR p.sProductType = sProductType)
     AND (IFNULL(nMarketSegmentId, 0) = 0 OR p.nMarketSegmentId = nMarketSegmentId) AND (IFNULL(nToken, 0) = 0 OR p.nToken = nToken)
   ORDER BY p.nMarketSegmentId, p.nToken;
END //

CREATE PROCEDURE stp_ComputeClientsPosition(IN sUserId VARCHAR(50), IN sDealer VARCHAR(20), IN sProductType VARCHAR(5), IN nMarketSegmentId INT,
  IN nPosition INT, IN cType CHAR(1), IN n1 INT, IN n2 INT, IN n3 INT, IN sGroupId VARCHAR(50), IN n4 INT, IN nCombinedToken INT)
BEGIN
  CALL stp_NetPositionRows(sUserId, sGroupId, sProductType, nMarketSegmentId, 0);
END //

-- the position of one token of a segment
CREATE PROCEDURE stp_GetNetPositionDetails(IN sUserId VARCHAR(50), IN sDealer VARCHAR(20), IN sProductType VARCHAR(5), IN nMarketSegmentIdAll INT,
  IN nPosition INT, IN cType CHAR(1), IN n1 INT, IN n2 INT, IN n3 INT, IN sGroupId VARCHAR(50), IN sToken VARCHAR(20), IN sMarketSegmentId VARCHAR(20),
  IN n4 INT, IN nCombinedToken INT)
BEGIN
  CALL stp_NetPositionRows(sUserId, sGroupId, sProductType, sMarketSegmentId, sToken);
END //
DELIMITER ;

DELIMITER //
-- the summary of a user's funds view: table 0 the status, table 1 the lines
CREATE PROCEDURE stp_RMSBasedFundsViewSummary(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN nPeriodicity INT, IN nProductAllowed INT)
BEGIN
  DECLARE nLines INT DEFAULT (SELECT COUNT(*) FROM tbl_ClientFunds f WHERE f.sUserId = sUserId AND f.sGroupId = sGroupId);
  SELECT IF(nLines > 0, 'Success', 'Failure') AS Status, IF(nLines > 0, '', 'No limits set for the user') AS ErrorMsg;
  SELECT f.sSign, f.sDescription, f.nTrading + IF(nProductAllowed > 1, f.nIPO + f.nMF, 0) AS nAmount FROM tbl_ClientFunds f
   WHERE f.sUserId = sUserId AND f.sGroupId = sGroupId ORDER BY f.nLine;
END //

-- the lines of the funds view
CREATE PROCEDURE stp_GetFundsViewHierarchy()
BEGIN
  SELECT DISTINCT f.nLine, f.sSign, f.sDescription FROM tbl_ClientFunds f ORDER BY f.nLine;
END //
DELIMITER ;

-- ---------------------------------------------------------------- client limits by periodicity (3: NSE equities, 13: NSE derivatives), logins, sell-off priority
CREATE TABLE tbl_ClientLimit (sUserId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL, sUserCode VARCHAR(20) NOT NULL, nPeriodicity BIGINT NOT NULL,
  IntrumentType VARCHAR(20) NOT NULL, Periodicity VARCHAR(20) NOT NULL, Deposit DECIMAL(16, 2) NOT NULL, GrossExposureLimit DECIMAL(16, 2) NOT NULL,
  MaxGrossExposure DECIMAL(16, 2) NOT NULL, NetExposureLimit DECIMAL(16, 2) NOT NULL, MaxNetExposure DECIMAL(16, 2) NOT NULL,
  NetSaleExposureLimit DECIMAL(16, 2) NOT NULL, MaxNetSaleExposure DECIMAL(16, 2) NOT NULL, NetPositionLimit DECIMAL(16, 2) NOT NULL,
  MaxNetPosition DECIMAL(16, 2) NOT NULL, TurnoverLimit DECIMAL(16, 2) NOT NULL, MaxTurnOver DECIMAL(16, 2) NOT NULL, IMLimit DECIMAL(16, 2) NOT NULL,
  MaxIM DECIMAL(16, 2) NOT NULL, MTMLossLimit DECIMAL(16, 2) NOT NULL, PRIMARY KEY (sUserId, sGroupId, nPeriodicity));
INSERT INTO tbl_ClientLimit VALUES
 ('TRADER1', 'GRP1', 'D00002', 3, 'EQUITIES', 'Daily', 500000, 2000000, 150000, 1000000, 100000, 1000000, 20000, 1000000, 120000, 5000000, 230000, 400000, 125000, 50000),
 ('TRADER1', 'GRP1', 'D00002', 13, 'FUTIDX', 'Daily', 0, 3000000, 1808250, 2000000, 0, 2000000, 1808250, 2000000, 1808250, 9000000, 1808250, 300000, 180000, 60000),
 ('RESTUSER', 'GRP1', 'D00003', 3, 'EQUITIES', 'Daily', 80000, 400000, 15000, 200000, 15000, 200000, 0, 200000, 15000, 800000, 15000, 80000, 15000, 10000);
CREATE TABLE tbl_LoginLogoff (nId INT AUTO_INCREMENT PRIMARY KEY, sUserId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL, nLoginLogoffTime VARCHAR(20) NOT NULL,
  cLoginLogoff CHAR(1) NOT NULL, sIPAddress VARCHAR(40) NOT NULL);
INSERT INTO tbl_LoginLogoff (sUserId, sGroupId, nLoginLogoffTime, cLoginLogoff, sIPAddress) VALUES
 ('TRADER1', 'GRP1', '10/12/2026 09:01:12', 'I', '127.0.0.1'), ('TRADER1', 'GRP1', '10/12/2026 15:40:05', 'O', '127.0.0.1');

DELIMITER //
CREATE PROCEDURE stp_GetClientLimits(IN sUserId VARCHAR(50), IN cType CHAR(1), IN n1 INT, IN n2 INT, IN n3 INT, IN sGroupId VARCHAR(50))
BEGIN
  SELECT l.nPeriodicity, l.IntrumentType, l.Periodicity, l.Deposit, l.GrossExposureLimit, l.MaxGrossExposure, l.NetExposureLimit, l.MaxNetExposure,
    l.NetSaleExposureLimit, l.MaxNetSaleExposure, l.NetPositionLimit, l.MaxNetPosition, l.TurnoverLimit, l.MaxTurnOver, l.IMLimit, l.MaxIM, l.MTMLossLimit
    FROM tbl_ClientLimit l WHERE l.sUserId = sUserId AND l.sGroupId = sGroupId ORDER BY l.nPeriodicity;
END //

-- the limits of a dealer, as the RMS server answers them to an integrated manager
CREATE PROCEDURE stp_GetRMSQSClientLimits(IN sUserCode VARCHAR(20), IN n1 INT)
BEGIN
  SELECT l.nPeriodicity, l.IntrumentType, l.Periodicity, l.Deposit, l.GrossExposureLimit, l.MaxGrossExposure, l.NetExposureLimit, l.MaxNetExposure,
    l.NetSaleExposureLimit, l.MaxNetSaleExposure, l.NetPositionLimit, l.MaxNetPosition, l.TurnoverLimit, l.MaxTurnOver, l.IMLimit, l.MaxIM, l.MTMLossLimit
    FROM tbl_ClientLimit l WHERE l.sUserCode = sUserCode ORDER BY l.nPeriodicity;
END //

CREATE PROCEDURE stp_GetLoginLogoff(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT l.sUserId AS sDealerId, l.nLoginLogoffTime, l.cLoginLogoff, l.sIPAddress FROM tbl_LoginLogoff l
   WHERE l.sUserId = sUserId AND l.sGroupId = sGroupId ORDER BY l.nId DESC;
END //

CREATE PROCEDURE stp_GetDPPOOLPriority()
BEGIN
  SELECT CAST(s.sValue AS INT) AS nPriority FROM tbl_Setting s WHERE s.sName = 'DP_POOL_PRIORITY';
END //
DELIMITER ;

-- ---------------------------------------------------------------- margin used by scrip and product, per segment
CREATE TABLE tbl_MarginUse (sUserId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL, nMarketSegmentId INT NOT NULL, sExchange VARCHAR(10) NOT NULL,
  sScrip VARCHAR(50) NOT NULL, sProductType VARCHAR(20) NOT NULL, nMargin DECIMAL(16, 2) NOT NULL, nExposure DECIMAL(16, 2) NOT NULL,
  nBookedPL DECIMAL(16, 2) NOT NULL, nMTMPL DECIMAL(16, 2) NOT NULL, nTotalLimit DECIMAL(16, 2) NOT NULL, PRIMARY KEY (sUserId, sGroupId, nMarketSegmentId, sScrip, sProductType));
INSERT INTO tbl_MarginUse VALUES ('TRADER1', 'GRP1', 1, 'NSE', 'INFY EQ', 'MARGIN', 4500.00, 1500.00, 100.00, 1500.00, 400000.00),
 ('TRADER1', 'GRP1', 2, 'NSE', 'NIFTY 30DEC2026', 'MARGIN', 150000.00, 30000.00, 0, -750.00, 300000.00);

DELIMITER //
-- nSegments 1: the segments the user has margin in; else the margin of one segment (0: all) by scrip and product
CREATE PROCEDURE stp_RMSMarginQuery(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN nMarketSegmentId BIGINT, IN nSegments INT, IN n1 INT)
BEGIN
  IF nSegments = 1 THEN
    SELECT DISTINCT m.nMarketSegmentId, m.sExchange FROM tbl_MarginUse m WHERE m.sUserId = sUserId AND m.sGroupId = sGroupId ORDER BY m.nMarketSegmentId;
  ELSE
    SELECT m.sExchange AS `Exchange`, m.sScrip AS `Scrip`, m.sProductType AS `Product type`, m.nMargin AS `Margin Utilized`, m.nExposure AS `Exposure Margin`,
      m.nBookedPL AS `Booked P & L`, m.nMTMPL AS `MTM P & L`, m.nTotalLimit AS `Total Limit`,
      m.nTotalLimit - m.nMargin - m.nExposure + m.nBookedPL + m.nMTMPL AS `Net Available`
      FROM tbl_MarginUse m WHERE m.sUserId = sUserId AND m.sGroupId = sGroupId AND (IFNULL(nMarketSegmentId, 0) = 0 OR m.nMarketSegmentId = nMarketSegmentId)
     ORDER BY m.nMarketSegmentId, m.sScrip;
  END IF;
END //

-- the funds view (table 0) with the collateral (table 1) and credit-for-sale (table 2) benefit of each holding, less its ISIN's haircut
-- (an ISIN with none gives no benefit)
CREATE PROCEDURE stp_RMSBasedStockWatchAndFundsView(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN nSegment INT, IN nPeriodicity INT, IN nFlag INT)
BEGIN
  CALL stp_GenerateClientFundsView(sUserId, sGroupId, nSegment, nPeriodicity, nFlag);
  SELECT h.sSymbol, h.sISINCode, h.nDPQty + h.nPoolQty AS nQuantity, IFNULL(c.nHairCutPercentage, 100) AS nHairCutPercentage,
    ROUND((h.nDPQty + h.nPoolQty) * IFNULL(t.nLastTradedPrice, 0) / 100 * (100 - IFNULL(c.nHairCutPercentage, 100)) / 100, 2) AS nCollateralValue
    FROM tbl_Holding h LEFT JOIN feed.tbl_TouchLine t ON t.nMarketSegmentId = h.nMarketSegmentId AND t.nToken = h.nToken
    LEFT JOIN tbl_ISINHairCut c ON c.sISINCode = h.sISINCode
   WHERE h.sUserId = sUserId AND h.sGroupId = sGroupId ORDER BY h.sSymbol;
  SELECT h.sSymbol, h.sISINCode, h.nRecvQty AS nQuantity,
    ROUND(h.nRecvQty * IFNULL(t.nLastTradedPrice, 0) / 100 * (100 - IFNULL(c.nHairCutPercentage, 100)) / 100, 2) AS nCreditForSale
    FROM tbl_Holding h LEFT JOIN feed.tbl_TouchLine t ON t.nMarketSegmentId = h.nMarketSegmentId AND t.nToken = h.nToken
    LEFT JOIN tbl_ISINHairCut c ON c.sISINCode = h.sISINCode
   WHERE h.sUserId = sUserId AND h.sGroupId = sGroupId AND h.nRecvQty > 0 ORDER BY h.sSymbol;
END //
DELIMITER ;

-- ---------------------------------------------------------------- span margin of a contract, per lot
CREATE TABLE tbl_SpanMargin (nMarketSegmentId INT NOT NULL, nToken INT NOT NULL, nInitialMarginLong DECIMAL(16, 2) NOT NULL,
  nInitialMarginShort DECIMAL(16, 2) NOT NULL, nExposureMargin DECIMAL(16, 2) NOT NULL, PRIMARY KEY (nMarketSegmentId, nToken));
INSERT INTO tbl_SpanMargin VALUES (2, 35001, 120000.00, 120000.00, 36000.00), (2, 35002, 0, 95000.00, 36000.00);

DELIMITER //
CREATE PROCEDURE stp_MarginCalculation(IN nMarketSegmentId INT, IN nToken INT, IN nLots INT)
BEGIN
  SELECT s.nMarketSegmentId AS `Market Segment`, s.sSymbol AS `Symbol`, s.sInstrumentName AS `Instrument Type`,
    DATE_FORMAT(DATE_ADD('1980-01-01', INTERVAL s.nExpiryDate SECOND), '%d%b%Y') AS `ExpiryDate`, s.nRegularLot AS `Lot Size`,
    m.nInitialMarginLong * nLots AS `Initial Margin Long`, m.nInitialMarginShort * nLots AS `Initial Margin Short`, m.nExposureMargin * nLots AS `Exposure Margin`,
    0 AS `Special/Others Long Margin`, 0 AS `Special/Others Short Margin`, (m.nInitialMarginLong + m.nExposureMargin) * nLots AS `Total Margin Long`,
    (m.nInitialMarginShort + m.nExposureMargin) * nLots AS `Total Margin Short`, 1 AS `CVF`, IF(s.nStrikePrice < 0, '', s.nStrikePrice / 100) AS `Strike Price`
    FROM tbl_SpanMargin m JOIN tbl_ScripMaster s ON s.nMarketSegmentId = m.nMarketSegmentId AND s.nToken = m.nToken
   WHERE m.nMarketSegmentId = nMarketSegmentId AND m.nToken = nToken;
END //
DELIMITER ;

DELIMITER //
-- a user's stock by ISIN: the holdings of every exchange and the day's net equity position (valued by the caller from the feed)
CREATE PROCEDURE stp_ConsolidateNetPosition(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT q.sISINCode AS nISINCode, MIN(q.sSymbol) AS sSymbol, CAST(SUM(q.nQty) AS CHAR) AS nNetAvailable, '0' AS nLTP, '0' AS nCurrentValue
    FROM (SELECT h.sISINCode, h.sSymbol, h.nDPQty + h.nPoolQty + h.nRecvQty AS nQty FROM tbl_Holding h WHERE h.sUserId = sUserId AND h.sGroupId = sGroupId
          UNION ALL
          SELECT s.ISINCode, p.sSymbol, p.nNetQuantity FROM vw_NetPosition p JOIN tbl_ScripMaster s ON s.nMarketSegmentId = p.nMarketSegmentId
           AND s.nToken = p.nToken WHERE p.sUserId = sUserId AND p.sGroupId = sGroupId AND p.sInstrumentName = 'EQUITIES' AND s.ISINCode <> '') q
   GROUP BY q.sISINCode ORDER BY MIN(q.sSymbol);
END //
DELIMITER ;

-- ---------------------------------------------------------------- price alerts: one row per alert, the columns in the order the library sets them
CREATE TABLE tbl_Alert (nMarketSegmentId INT NOT NULL, nStrategyType INT, pDealerCode VARCHAR(20) NOT NULL, nProCli INT, pClient VARCHAR(50), nBaseToken BIGINT,
  pRemarks VARCHAR(200), pfiller2 VARCHAR(50), pfiller3 VARCHAR(50), pfiller4 VARCHAR(50), lfiller1 BIGINT, lfiller2 BIGINT, lfiller3 BIGINT, lfiller4 BIGINT,
  nfiller1 INT, nfiller2 INT, nfiller3 INT, nfiller4 INT, nRecords INT, bParam1 VARCHAR(10), bOperator VARCHAR(10), bParam2 VARCHAR(10), fVal1 DOUBLE,
  nMessageBox INT, nGTC INT, nTriggered VARCHAR(10), nSetTime BIGINT, nLastModifiedTime BIGINT, nTriggeredTime BIGINT, nNoOfTimeTriggered BIGINT,
  nToken BIGINT NOT NULL, nAlertNumber BIGINT NOT NULL, fDaysUntilExpiration DOUBLE, fDecimals DOUBLE, fPriceFactor DOUBLE, nAlertSecCallPut INT,
  pInstrumentName VARCHAR(10), pSymbol VARCHAR(50), pSeries VARCHAR(10), nExpiryDate BIGINT, nStrikePrice BIGINT, pOptionType VARCHAR(2), nCALevel INT,
  fPrevOpen DOUBLE, fPrevHigh DOUBLE, fPrevLow DOUBLE, fPrevClose DOUBLE, fPrevVolume DOUBLE, fPrevValue DOUBLE, f52wkHigh DOUBLE, f52wkLow DOUBLE,
  fPrevOpenInterest DOUBLE, PRIMARY KEY (pDealerCode, nAlertNumber));

DELIMITER //
CREATE PROCEDURE stp_InsertAlertDetails(IN nMarketSegmentId INT, IN nStrategyType INT, IN pDealerCode VARCHAR(20), IN nProCli INT, IN pClient VARCHAR(50),
  IN nBaseToken BIGINT, IN pRemarks VARCHAR(200), IN pfiller2 VARCHAR(50), IN pfiller3 VARCHAR(50), IN pfiller4 VARCHAR(50), IN lfiller1 BIGINT,
  IN lfiller2 BIGINT, IN lfiller3 BIGINT, IN lfiller4 BIGINT, IN nfiller1 INT, IN nfiller2 INT, IN nfiller3 INT, IN nfiller4 INT, IN nRecords INT,
  IN bParam1 VARCHAR(10), IN bOperator VARCHAR(10), IN bParam2 VARCHAR(10), IN fVal1 DOUBLE, IN nMessageBox INT, IN nGTC INT, IN nTriggered VARCHAR(10),
  IN nSetTime BIGINT, IN nLastModifiedTime BIGINT, IN nTriggeredTime BIGINT, IN nNoOfTimeTriggered BIGINT, IN nToken BIGINT, IN nAlertNumber BIGINT,
  IN fDaysUntilExpiration DOUBLE, IN fDecimals DOUBLE, IN fPriceFactor DOUBLE, IN nAlertSecCallPut INT, IN pInstrumentName VARCHAR(10), IN pSymbol VARCHAR(50),
  IN pSeries VARCHAR(10), IN nExpiryDate BIGINT, IN nStrikePrice BIGINT, IN pOptionType VARCHAR(2), IN nCALevel INT, IN fPrevOpen DOUBLE, IN fPrevHigh DOUBLE,
  IN fPrevLow DOUBLE, IN fPrevClose DOUBLE, IN fPrevVolume DOUBLE, IN fPrevValue DOUBLE, IN f52wkHigh DOUBLE, IN f52wkLow DOUBLE, IN fPrevOpenInterest DOUBLE)
BEGIN
  INSERT INTO tbl_Alert VALUES (nMarketSegmentId, nStrategyType, pDealerCode, nProCli, pClient, nBaseToken, pRemarks, pfiller2, pfiller3, pfiller4, lfiller1,
    lfiller2, lfiller3, lfiller4, nfiller1, nfiller2, nfiller3, nfiller4, nRecords, bParam1, bOperator, bParam2, fVal1, nMessageBox, nGTC, nTriggered, nSetTime,
    nLastModifiedTime, nTriggeredTime, nNoOfTimeTriggered, nToken, nAlertNumber, fDaysUntilExpiration, fDecimals, fPriceFactor, nAlertSecCallPut,
    pInstrumentName, pSymbol, pSeries, nExpiryDate, nStrikePrice, pOptionType, nCALevel, fPrevOpen, fPrevHigh, fPrevLow, fPrevClose, fPrevVolume, fPrevValue,
    f52wkHigh, f52wkLow, fPrevOpenInterest);
  SELECT CAST(nAlertNumber AS CHAR) AS nAlertNumber;
END //

-- whether a token is one of the scrips of <ScripDetails><Sequence SegmentId Token/></ScripDetails>
CREATE FUNCTION fn_ScripXmlHasToken(sScripXml TEXT, nToken BIGINT) RETURNS INT DETERMINISTIC
  RETURN FIND_IN_SET(nToken, REPLACE(ExtractValue(sScripXml, '//@Token'), ' ', ',')) > 0;

-- a dealer's alerts, with their set and triggered times as text
-- the user's alerts; of the scrips (tokens) of a scrip list XML when one is given
CREATE PROCEDURE stp_GetAlertsForLanteTor(IN sUserCode VARCHAR(20), IN sScripXml TEXT)
BEGIN
  SELECT a.*, FROM_UNIXTIME(a.nSetTime, '%d/%m/%Y %H:%i:%s') AS SetTime, IF(a.nTriggeredTime > 0, FROM_UNIXTIME(a.nTriggeredTime, '%d/%m/%Y %H:%i:%s'), '') AS TriggeredTime
    FROM tbl_Alert a WHERE a.pDealerCode = sUserCode
     AND (sScripXml IS NULL OR fn_ScripXmlHasToken(sScripXml, a.nToken))
   ORDER BY a.nAlertNumber;
END //

-- the set time of an alert, given as the alert lists show it, in seconds
CREATE PROCEDURE stp_SetAlertTimeLanteTor(IN sSetTime VARCHAR(30))
BEGIN
  SELECT CAST(UNIX_TIMESTAMP(STR_TO_DATE(sSetTime, '%d/%m/%Y %H:%i:%s')) AS CHAR) AS nSetTime;
END //

CREATE PROCEDURE stp_GetAlertsLog(IN sUserCode VARCHAR(20))
BEGIN
  CALL stp_GetAlertsForLanteTor(sUserCode, NULL);
END //

CREATE PROCEDURE stp_GetAlertsLogForSelectedScrip(IN sUserCode VARCHAR(20), IN sScripXml TEXT)
BEGIN
  CALL stp_GetAlertsForLanteTor(sUserCode, IFNULL(sScripXml, ''));
END //

CREATE PROCEDURE stp_GetAlertsForSpecificScrip(IN sUserCode VARCHAR(20), IN nMarketSegmentId INT, IN nToken BIGINT)
BEGIN
  SELECT a.* FROM tbl_Alert a WHERE a.pDealerCode = sUserCode AND a.nMarketSegmentId = nMarketSegmentId AND a.nToken = nToken ORDER BY a.nAlertNumber;
END //

CREATE PROCEDURE stp_DeleteAlert(IN sDealerCode VARCHAR(20), IN nMarketSegmentId INT, IN nToken BIGINT, IN nAlertNumber BIGINT)
BEGIN
  DELETE FROM tbl_Alert WHERE pDealerCode = sDealerCode AND tbl_Alert.nMarketSegmentId = nMarketSegmentId AND tbl_Alert.nToken = nToken
    AND tbl_Alert.nAlertNumber = nAlertNumber;
  SELECT CAST(ROW_COUNT() AS CHAR) AS nDeleted;
END //

-- the alerts whose AlertNumber attributes the XML names, wherever they stand in it
CREATE PROCEDURE stp_DeleteAlerts(IN sDealerCode VARCHAR(20), IN sAlertXml TEXT)
BEGIN
  DELETE FROM tbl_Alert WHERE pDealerCode = sDealerCode AND FIND_IN_SET(nAlertNumber, REPLACE(ExtractValue(sAlertXml, '//@AlertNumber'), ' ', ',')) > 0;
  SELECT CAST(ROW_COUNT() AS CHAR) AS nDeleted;
END //

-- 1 when the dealer already has the same condition on the scrip
CREATE PROCEDURE stp_CheckDuplicateRecord(IN bParam1 VARCHAR(10), IN bOperator VARCHAR(10), IN bParam2 VARCHAR(10), IN fVal1 DOUBLE, IN nMarketSegmentId INT,
  IN nToken BIGINT, IN sDealerCode VARCHAR(20))
BEGIN
  DECLARE nFound INT DEFAULT (SELECT COUNT(*) FROM tbl_Alert a WHERE a.pDealerCode = sDealerCode AND a.nMarketSegmentId = nMarketSegmentId AND a.nToken = nToken
    AND a.bParam1 = bParam1 AND a.bOperator = bOperator AND a.bParam2 = bParam2 AND a.fVal1 = fVal1);
  SELECT IF(nFound > 0, 1, 0) AS nDuplicate;
END //
DELIMITER ;

DELIMITER //
-- a dealer's changed alert: its condition, value, switches and the scrip's reference values
CREATE PROCEDURE stp_UpdateAlertDetails(IN sDealerCode VARCHAR(20), IN nMarketSegmentId INT, IN nToken BIGINT, IN pRemarks VARCHAR(200), IN bParam1 VARCHAR(10),
  IN bOperator VARCHAR(10), IN bParam2 VARCHAR(10), IN fVal1 DOUBLE, IN nMessageBox INT, IN nGTC INT, IN nSetTime BIGINT, IN nLastModifiedTime BIGINT,
  IN nAlertNumber BIGINT, IN fDecimals DOUBLE, IN fPriceFactor DOUBLE, IN nAlertSecCallPut INT, IN nExpiryDate BIGINT, IN nStrikePrice BIGINT,
  IN pOptionType VARCHAR(2), IN nCALevel INT, IN fPrevOpen DOUBLE, IN fPrevHigh DOUBLE, IN fPrevLow DOUBLE, IN fPrevClose DOUBLE, IN fPrevVolume DOUBLE,
  IN fPrevValue DOUBLE, IN f52wkHigh DOUBLE, IN f52wkLow DOUBLE, IN fPrevOpenInterest DOUBLE)
BEGIN
  UPDATE tbl_Alert a SET a.pRemarks = pRemarks, a.bParam1 = bParam1, a.bOperator = bOperator, a.bParam2 = bParam2, a.fVal1 = fVal1, a.nMessageBox = nMessageBox,
    a.nGTC = nGTC, a.nSetTime = nSetTime, a.nLastModifiedTime = nLastModifiedTime, a.fDecimals = fDecimals, a.fPriceFactor = fPriceFactor,
    a.nAlertSecCallPut = nAlertSecCallPut, a.nExpiryDate = nExpiryDate, a.nStrikePrice = nStrikePrice, a.pOptionType = pOptionType, a.nCALevel = nCALevel,
    a.fPrevOpen = fPrevOpen, a.fPrevHigh = fPrevHigh, a.fPrevLow = fPrevLow, a.fPrevClose = fPrevClose, a.fPrevVolume = fPrevVolume, a.fPrevValue = fPrevValue,
    a.f52wkHigh = f52wkHigh, a.f52wkLow = f52wkLow, a.fPrevOpenInterest = fPrevOpenInterest
   WHERE a.pDealerCode = sDealerCode AND a.nMarketSegmentId = nMarketSegmentId AND a.nToken = nToken AND a.nAlertNumber = nAlertNumber;
  SELECT CAST(ROW_COUNT() AS CHAR) AS nUpdated;
END //
DELIMITER ;

-- ---------------------------------------------------------------- alert conditions: parameters (0 LTP ... 11), operators, and the predefined conditions of the Nesper engine
CREATE TABLE tbl_AlertConditions (nParamId INT PRIMARY KEY, sParamName VARCHAR(50) NOT NULL);
INSERT INTO tbl_AlertConditions VALUES (0, 'LTP'), (1, 'Open'), (2, 'High'), (3, 'Low'), (4, 'Volume'), (5, 'Buy Quantity'), (6, 'Sell Quantity'),
 (7, 'Open Interest'), (8, '% Change'), (9, 'Close'), (10, 'Trades'), (11, 'ATP');
CREATE TABLE tbl_AlertSign (nOperator INT PRIMARY KEY, sSign VARCHAR(5) NOT NULL);
INSERT INTO tbl_AlertSign VALUES (0, '>='), (1, '<='), (2, '>'), (3, '<'), (4, '=');
CREATE TABLE tbl_PredefinedCondition (nPredefinedId INT PRIMARY KEY, nParam1 INT NOT NULL, nParam2 INT NOT NULL, nOperator INT NOT NULL);
INSERT INTO tbl_PredefinedCondition SELECT 100 + c.nParamId * 10 + s.nOperator, c.nParamId, -1, s.nOperator FROM tbl_AlertConditions c, tbl_AlertSign s;

DELIMITER //
CREATE PROCEDURE stp_GetAlertSign()
BEGIN
  SELECT s.nOperator, s.sSign FROM tbl_AlertSign s ORDER BY s.nOperator;
END //

-- the predefined condition of a parameter compared with a value (nParam2 -1) or with another parameter
CREATE PROCEDURE stp_GetPredefinedIds(IN nParam1 INT, IN nParam2 INT, IN nOperator INT)
BEGIN
  SELECT p.nPredefinedId FROM tbl_PredefinedCondition p WHERE p.nParam1 = nParam1 AND p.nOperator = nOperator AND (p.nParam2 = nParam2 OR p.nParam2 = -1)
   ORDER BY p.nParam2 = nParam2 DESC LIMIT 1;
END //

-- the previous day's values of a scrip that has no bhav copy: all zero
CREATE PROCEDURE stp_GetDummyBhavCopyDataForLanteTor(IN nMarketSegmentId INT, IN sToken VARCHAR(20))
BEGIN
  SELECT 0 AS PrevOpen, 0 AS PrevHigh, 0 AS PrevLow, 0 AS PrevClose, 0 AS PrevVolume, 0 AS PrevValue, 0 AS FiftyTwoWeekHigh, 0 AS FiftyTwoWeekLow,
    0 AS PrevOpenInterest;
END //
DELIMITER ;

-- ---------------------------------------------------------------- event scanner: its conditions, and the scan a dealer runs (one at a time)
CREATE TABLE tbl_EventScannerCondition (sScannerId VARCHAR(10) PRIMARY KEY, sGroupId VARCHAR(30) NOT NULL, sScannerName VARCHAR(100) NOT NULL,
  nPriceDisplay INT NOT NULL);
INSERT INTO tbl_EventScannerCondition VALUES ('102', 'Bulish Conditions', 'LTP crosses above', 1), ('113', 'Bearish Conditions', 'Open below previous close', 0),
 ('120', 'Misc Conditions', 'Volume spurt', 0), ('130', 'Pivot Points', 'LTP above pivot', 0);
CREATE TABLE tbl_EventScannerQuery (sUserCode VARCHAR(20) PRIMARY KEY, sConditions VARCHAR(2000) NOT NULL, sScrips VARCHAR(2000) NOT NULL,
  sRemark VARCHAR(200) NOT NULL, nProfileID INT NOT NULL, nMsgAllowed INT NOT NULL, nRecords INT NOT NULL);

DELIMITER //
CREATE PROCEDURE stp_GetEventScannerConditions()
BEGIN
  SELECT c.sScannerId, c.sGroupId, c.sScannerName, c.nPriceDisplay FROM tbl_EventScannerCondition c ORDER BY c.sScannerId;
END //

CREATE PROCEDURE stp_SaveEventScannerAlertQueries(IN sUserCode VARCHAR(20), IN sConditions VARCHAR(2000), IN sScrips VARCHAR(2000), IN sRemark VARCHAR(200),
  IN nProfileID INT, IN nMsgAllowed INT, IN nRecords INT)
BEGIN
  REPLACE INTO tbl_EventScannerQuery VALUES (sUserCode, sConditions, sScrips, sRemark, nProfileID, nMsgAllowed, nRecords);
END //

CREATE PROCEDURE stp_GetEventScannerAlertQueries(IN sUserCode VARCHAR(20))
BEGIN
  SELECT q.nProfileID, q.nMsgAllowed, q.sConditions, q.sRemark, q.nRecords, q.sScrips FROM tbl_EventScannerQuery q WHERE q.sUserCode = sUserCode;
END //

-- the query stamps the scanner gave the running scan: one a condition and scrip, numbered in turn, each with the predefined id of its condition
CREATE PROCEDURE stp_GetQueryStampIds(IN sRemark VARCHAR(200), IN sUserId VARCHAR(50))
BEGIN
  SELECT s.seq AS QueryStampId, SUBSTRING_INDEX(SUBSTRING_INDEX(SUBSTRING_INDEX(q.sConditions, ',', (s.seq - 1) %
      (LENGTH(q.sConditions) - LENGTH(REPLACE(q.sConditions, ',', ''))) + 1), ',', -1), '#', 1) AS QueryId
    FROM tbl_EventScannerQuery q JOIN seq_1_to_10000 s ON s.seq <= q.nRecords WHERE q.sRemark = sRemark ORDER BY s.seq;
END //

CREATE PROCEDURE stp_DelEventScannerAlertQueries(IN sUserCode VARCHAR(20))
BEGIN
  DELETE FROM tbl_EventScannerQuery WHERE tbl_EventScannerQuery.sUserCode = sUserCode;
END //
DELIMITER ;

-- ---------------------------------------------------------------- Nesper alerts: the alerts the Nesper engine keeps for a user (the price alert's columns, the user and the
-- predefined condition), seeded as the engine would have written them
CREATE TABLE tbl_NesperAlert LIKE tbl_Alert;
ALTER TABLE tbl_NesperAlert ADD sUserId VARCHAR(50) NOT NULL DEFAULT '', ADD nPredefinedId INT NOT NULL DEFAULT 0;
INSERT INTO tbl_NesperAlert (nMarketSegmentId, pDealerCode, nToken, nAlertNumber, pSymbol, pSeries, bParam1, bOperator, bParam2, fVal1, nTriggered, nSetTime,
  nTriggeredTime, pRemarks, sUserId, nPredefinedId) VALUES
 (1, 'D00002', 1594, 1, 'INFY', 'EQ', '0', '2', '-1', 1550, '0', 1796890000, 0, 'INFY ABOVE', 'TRADER1', 102),
 (8, 'D00002', 500209, 2, 'INFY', 'A', '0', '3', '-1', 1400, '1', 1796890000, 1796893600, 'INFY BELOW', 'TRADER1', 103);

DELIMITER //
CREATE PROCEDURE stp_NesperAuditAlertReport(IN sUserId VARCHAR(50))
BEGIN
  SELECT n.* FROM tbl_NesperAlert n WHERE n.sUserId = sUserId ORDER BY n.nAlertNumber;
END //

-- the user's alerts on the scrips of <ScripDetails><Sequence SegmentId Token/></ScripDetails>
CREATE PROCEDURE stp_NesperAuditAlertReportForSelectedScrip(IN sUserId VARCHAR(50), IN sScripXml TEXT)
BEGIN
  SELECT n.* FROM tbl_NesperAlert n WHERE n.sUserId = sUserId AND fn_ScripXmlHasToken(sScripXml, n.nToken) ORDER BY n.nAlertNumber;
END //

-- the user's triggered Nesper alerts (of the scrips of a scrip list XML when one is given), with their condition as text
CREATE PROCEDURE stp_NesperAlertReportLogs(IN sUserId VARCHAR(50), IN sScripXml TEXT)
BEGIN
  SELECT n.*, FROM_UNIXTIME(n.nSetTime, '%d/%m/%Y %H:%i:%s') AS SetTime, FROM_UNIXTIME(n.nTriggeredTime, '%d/%m/%Y %H:%i:%s') AS TriggeredTime,
         n.nPredefinedId AS PredefinedId, CONCAT(p1.sParamName, ' ', s.sSign, ' ', IFNULL(p2.sParamName, n.fVal1)) AS `Condition`
    FROM tbl_NesperAlert n LEFT JOIN tbl_AlertConditions p1 ON p1.nParamId = n.bParam1 LEFT JOIN tbl_AlertSign s ON s.nOperator = n.bOperator
    LEFT JOIN tbl_AlertConditions p2 ON p2.nParamId = n.bParam2
   WHERE n.sUserId = sUserId AND n.nTriggered = '1'
     AND (sScripXml IS NULL OR fn_ScripXmlHasToken(sScripXml, n.nToken)) ORDER BY n.nAlertNumber;
END //

CREATE PROCEDURE stp_NesperAlertReportLogsForSelectedScrip(IN sUserId VARCHAR(50), IN sScripXml TEXT)
BEGIN
  CALL stp_NesperAlertReportLogs(sUserId, IFNULL(sScripXml, ''));
END //

-- the alerts that are still waiting to trigger
CREATE PROCEDURE stp_NesperGlobalAlert(IN sUserId VARCHAR(50))
BEGIN
  SELECT n.* FROM tbl_NesperAlert n WHERE n.sUserId = sUserId AND n.nTriggered = '0' ORDER BY n.nAlertNumber;
END //

CREATE PROCEDURE stp_NesperAlertForSpecificScrip(IN sUserId VARCHAR(50), IN nMarketSegmentId INT, IN nToken BIGINT)
BEGIN
  SELECT n.* FROM tbl_NesperAlert n WHERE n.sUserId = sUserId AND n.nMarketSegmentId = nMarketSegmentId AND n.nToken = nToken ORDER BY n.nAlertNumber;
END //

-- 1 when the dealer already has the predefined condition with the value on the scrip
CREATE PROCEDURE stp_CheckNesperDuplicateRecord(IN nPredefinedId INT, IN fVal1 DOUBLE, IN nMarketSegmentId INT, IN nToken BIGINT, IN sDealerCode VARCHAR(20))
BEGIN
  DECLARE nFound INT DEFAULT (SELECT COUNT(*) FROM tbl_NesperAlert n WHERE n.pDealerCode = sDealerCode AND n.nPredefinedId = nPredefinedId
    AND n.fVal1 = fVal1 AND n.nMarketSegmentId = nMarketSegmentId AND n.nToken = nToken);
  SELECT IF(nFound > 0, 1, 0) AS nDuplicate;
END //
DELIMITER ;

DELIMITER //
CREATE PROCEDURE stp_GetUserNewsCategoriesForLanteTor(IN sUserCode VARCHAR(20))
BEGIN
  SELECT n.nVendorSegmentId, n.nCategoryId, n.sCategoryName FROM tbl_UserNewsCategory n WHERE n.sUserCode = sUserCode ORDER BY n.nCategoryId;
END //
DELIMITER ;

-- ---------------------------------------------------------------- collateral: each holding's DP details for the collateral screen, and the block logic (0: block on request)
DELIMITER //
CREATE PROCEDURE stp_GetODINDPGatewayDetails(IN sISINCode VARCHAR(20), IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT h.sISINCode, h.sSymbol, h.sExchange, h.sBeneficiaryId, h.nDPQty, h.nPoolQty, h.nBuyAvgPrice FROM tbl_Holding h
   WHERE h.sUserId = sUserId AND h.sGroupId = sGroupId AND (IFNULL(sISINCode, '') = '' OR h.sISINCode = sISINCode) ORDER BY h.sSymbol;
END //

CREATE PROCEDURE stp_GetCollBlockLogic()
BEGIN
  SELECT CAST(s.sValue AS INT) AS nBlockLogic FROM tbl_Setting s WHERE s.sName = 'COLL_BLOCK_LOGIC';
END //
DELIMITER ;

-- ---------------------------------------------------------------- predefined index portfolios (market watch profiles of an index's scrips)
CREATE TABLE tbl_IndexPortFolio (sPortFolioName VARCHAR(50) NOT NULL, nMarketSegmentId INT NOT NULL, nToken INT NOT NULL,
  PRIMARY KEY (sPortFolioName, nMarketSegmentId, nToken));
INSERT INTO tbl_IndexPortFolio VALUES ('NIFTY 50', 1, 22), ('NIFTY 50', 1, 1594), ('SENSEX', 8, 500209);
DELIMITER //
CREATE PROCEDURE stp_GetIndexPortFolioMaster()
BEGIN
  SELECT DISTINCT p.sPortFolioName FROM tbl_IndexPortFolio p ORDER BY p.sPortFolioName;
END //

-- a page (from 1) of the portfolio's scrips, and the number of its scrips
CREATE PROCEDURE stp_GetIndexPortFolioDetails(IN sPortFolioName VARCHAR(50), IN PageIndex INT, IN PageSize INT, OUT RecordCount VARCHAR(6))
BEGIN
  DECLARE nSkip INT DEFAULT (PageIndex - 1) * PageSize;
  SELECT CAST(COUNT(*) AS CHAR) INTO RecordCount FROM tbl_IndexPortFolio p WHERE p.sPortFolioName = sPortFolioName;
  SELECT s.nMarketSegmentId, s.nToken, s.sSymbol, s.sSeries, s.sInstrumentName, s.sSecurityDesc
    FROM tbl_IndexPortFolio p JOIN tbl_ScripMaster s ON s.nMarketSegmentId = p.nMarketSegmentId AND s.nToken = p.nToken
   WHERE p.sPortFolioName = sPortFolioName ORDER BY s.sSymbol, s.nMarketSegmentId LIMIT nSkip, PageSize;
END //
DELIMITER ;

-- ---------------------------------------------------------------- exercise requests of option positions (message 4002 confirmed, 4007 modified, 4010 cancelled;
-- type 1 exercise, 0 do not exercise) with the exchange's answer; times in seconds from 1 Jan 1980
CREATE TABLE tbl_ExplRequest (sUserId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL, nMarketSegmentId INT NOT NULL, nToken INT NOT NULL,
  nExplNumber INT NOT NULL, nExType INT NOT NULL, nMessageCode INT NOT NULL, nQuantity INT NOT NULL, nProOrClient INT NOT NULL, sParticipantCode VARCHAR(20) NOT NULL,
  sRemarks VARCHAR(100) NOT NULL, nErrorCode INT NOT NULL DEFAULT 0, sReasonString VARCHAR(200) NOT NULL DEFAULT '', sErrorMsg VARCHAR(200) NOT NULL DEFAULT '',
  nTimeStamp INT NOT NULL);
INSERT INTO tbl_ExplRequest (sUserId, sGroupId, nMarketSegmentId, nToken, nExplNumber, nExType, nMessageCode, nQuantity, nProOrClient, sParticipantCode, sRemarks,
  nTimeStamp) VALUES ('TRADER1', 'GRP1', 2, 35002, 101, 1, 4002, 75, 2, 'P0001', 'TRADER1', TIMESTAMPDIFF(SECOND, '1980-01-01', '2026-12-10 10:30:00'));
DELIMITER //
CREATE PROCEDURE stp_ExplHistory(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT e.*, s.sInstrumentName, s.sSymbol, s.nExpiryDate, s.nStrikePrice, s.sOptionType
    FROM tbl_ExplRequest e JOIN tbl_ScripMaster s ON s.nMarketSegmentId = e.nMarketSegmentId AND s.nToken = e.nToken
   WHERE e.sUserId = sUserId AND e.sGroupId = sGroupId ORDER BY e.nTimeStamp;
END //
DELIMITER ;
