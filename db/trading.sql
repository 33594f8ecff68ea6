-- The trading library's other databases, reached through UserInfo and the trading params: the order interface's
-- profile (ocprofile) and transaction (octrans) databases, the market feed (feed), the payment gateway (pg) and mutual funds (mf);
-- and what the cache service stand-in keeps (cache)
DROP DATABASE IF EXISTS ocprofile;
DROP DATABASE IF EXISTS octrans;
DROP DATABASE IF EXISTS feed;
DROP DATABASE IF EXISTS pg;
DROP DATABASE IF EXISTS mf;
DROP DATABASE IF EXISTS cache;
CREATE DATABASE ocprofile CHARACTER SET utf8mb4;
CREATE DATABASE octrans CHARACTER SET utf8mb4;
CREATE DATABASE feed CHARACTER SET utf8mb4;
CREATE DATABASE pg CHARACTER SET utf8mb4;
CREATE DATABASE mf CHARACTER SET utf8mb4;
CREATE DATABASE cache CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'backend'@'localhost' IDENTIFIED BY 'backend';
CREATE USER IF NOT EXISTS 'backend'@'127.0.0.1' IDENTIFIED BY 'backend';
GRANT ALL ON ocprofile.* TO 'backend'@'localhost';
GRANT ALL ON ocprofile.* TO 'backend'@'127.0.0.1';
GRANT ALL ON octrans.* TO 'backend'@'localhost';
GRANT ALL ON octrans.* TO 'backend'@'127.0.0.1';
GRANT ALL ON feed.* TO 'backend'@'localhost';
GRANT ALL ON feed.* TO 'backend'@'127.0.0.1';
GRANT ALL ON pg.* TO 'backend'@'localhost';
GRANT ALL ON pg.* TO 'backend'@'127.0.0.1';
GRANT ALL ON mf.* TO 'backend'@'localhost';
GRANT ALL ON mf.* TO 'backend'@'127.0.0.1';
GRANT ALL ON cache.* TO 'backend'@'localhost';
GRANT ALL ON cache.* TO 'backend'@'127.0.0.1';

USE ocprofile;
-- the order interface's settings: OC_VERSION 1 a new order interface (it takes hexadecimal passwords), NSE_FAO_COL_ALLOWED its NSE F&O
-- collateral feature, MCXSX_DQ_PERCENTAGE the MCX-SX equity disclosed quantity percentage
CREATE TABLE tbl_Setting (sName VARCHAR(50) PRIMARY KEY, sValue VARCHAR(50) NOT NULL);
INSERT INTO tbl_Setting VALUES ('OC_VERSION', '1'), ('NSE_FAO_COL_ALLOWED', '0'), ('MCXSX_DQ_PERCENTAGE', '0');
-- the login state that the order interface keeps for each user code (written when it answers a login request)
CREATE TABLE tbl_OCLoginStatus (sUserCode VARCHAR(20) PRIMARY KEY, nLogonStatus INT NOT NULL DEFAULT 0, sSessionId VARCHAR(50) NOT NULL DEFAULT '',
  nLogonStatusCode VARCHAR(10) NOT NULL DEFAULT '', sGroupId VARCHAR(50) NOT NULL DEFAULT '', nExpiryDays INT NOT NULL DEFAULT 0,
  sLogonMessage VARCHAR(200) NOT NULL DEFAULT '', nLastLogonTime INT NOT NULL DEFAULT 0, nLoginAllowed INT NOT NULL DEFAULT 0,
  nStatus INT NOT NULL DEFAULT 0, TermId VARCHAR(20) NOT NULL DEFAULT '', nViewAllowed INT NOT NULL DEFAULT 0, nLoginType INT NOT NULL DEFAULT 0);

DELIMITER //
CREATE PROCEDURE stp_GetAllOCDetailsForUser(IN sUserCode VARCHAR(20), IN sExchangesAllowed VARCHAR(100))
BEGIN
  SELECT CAST(l.nLogonStatus AS CHAR) AS nLogonStatus, l.sSessionId, l.nLogonStatusCode, l.sGroupId, CAST(l.nExpiryDays AS CHAR) AS nExpiryDays,
         l.sLogonMessage, CAST(l.nLastLogonTime AS CHAR) AS nLastLogonTime, CAST(l.nLoginAllowed AS CHAR) AS nLoginAllowed, CAST(l.nStatus AS CHAR) AS nStatus,
         l.sUserCode AS UserCode, l.TermId, CAST(l.nViewAllowed AS CHAR) AS nViewAllowed, CAST(l.nLoginType AS CHAR) AS nLoginType
    FROM tbl_OCLoginStatus l WHERE l.sUserCode = sUserCode;
END //
DELIMITER ;

USE octrans;
-- the transaction database's settings: OC_MANAGER_DIFF the seconds between the manager's and the order interface's clocks
CREATE TABLE tbl_Setting (sName VARCHAR(50) PRIMARY KEY, sValue VARCHAR(50) NOT NULL);
INSERT INTO tbl_Setting VALUES ('OC_MANAGER_DIFF', '0');
-- every request the gateway stand-in read from the gateway queues
CREATE TABLE tbl_GatewayMessage (nId INT AUTO_INCREMENT PRIMARY KEY, sQueue VARCHAR(200) NOT NULL, sLabel VARCHAR(50) NOT NULL DEFAULT '',
  sMessage TEXT NOT NULL, dtReceived DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP);
-- the orders the gateway accepted; prices as sent (paise)
CREATE TABLE tbl_Order (nGatewayOrderNo INT AUTO_INCREMENT PRIMARY KEY, sUserCode VARCHAR(20) NOT NULL, sUserId VARCHAR(50) NOT NULL,
  nClientOrderNo INT NOT NULL, nMarketSegmentId INT NOT NULL, nToken INT NOT NULL, sSymbol VARCHAR(50) NOT NULL, sSeries VARCHAR(10) NOT NULL,
  sInstrumentName VARCHAR(10) NOT NULL, sExpiryDate VARCHAR(20) NOT NULL, sStrikePrice VARCHAR(20) NOT NULL, sOptionType VARCHAR(2) NOT NULL,
  nBuySell INT NOT NULL, nQuantity INT NOT NULL, nDisclosedQty INT NOT NULL, nPrice DECIMAL(18,2) NOT NULL, nTriggerPrice DECIMAL(18,2) NOT NULL,
  nValidity INT NOT NULL, nOrderType INT NOT NULL, sProductType VARCHAR(5) NOT NULL, sStatus VARCHAR(20) NOT NULL,
  dtCreated DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, nMappedSegmentId INT NOT NULL DEFAULT 0, nDays INT NOT NULL DEFAULT 0,
  nMarketLot INT NOT NULL DEFAULT 1, nPriceTick INT NOT NULL DEFAULT 5, nDecimalLocator INT NOT NULL DEFAULT 100, sParticipantId VARCHAR(20) NOT NULL DEFAULT '',
  sExchangeOrderNo VARCHAR(30) NOT NULL DEFAULT '', nOrderTime INT NOT NULL DEFAULT 0, nTradedQty INT NOT NULL DEFAULT 0,
  sErrorString VARCHAR(200) NOT NULL DEFAULT '', sAMOId VARCHAR(20) NOT NULL DEFAULT '');
ALTER TABLE tbl_Order AUTO_INCREMENT = 100001;
-- the extra indices each user follows
CREATE TABLE tbl_MoreIndices (sUserCode VARCHAR(20) PRIMARY KEY, sIndicesData VARCHAR(2000) NOT NULL);

DELIMITER //
-- the highest client order number of the user's orders of today
CREATE PROCEDURE stp_GetMaxClientOrderNumberLanteTor(IN sUserCode VARCHAR(20), IN sDate VARCHAR(50))
BEGIN
  SELECT CAST(IFNULL(MAX(o.nClientOrderNo), 0) AS SIGNED INTEGER) AS nMaxClientOrderNo FROM tbl_Order o
   WHERE o.sUserCode = sUserCode AND DATE(o.dtCreated) = CURDATE();
END //

CREATE PROCEDURE stp_AddMoreIndices(IN sUserCode VARCHAR(20), IN sIndicesData VARCHAR(2000))
BEGIN
  REPLACE INTO tbl_MoreIndices VALUES (sUserCode, sIndicesData);
END //

CREATE PROCEDURE stp_GetMoreIndices(IN sUserCode VARCHAR(20))
BEGIN
  SELECT m.sIndicesData FROM tbl_MoreIndices m WHERE m.sUserCode = sUserCode;
END //
DELIMITER ;

USE feed;
-- the touchline and best five of each scrip (mapped segment id, token); prices in paise, pDPR as "low-high" in rupees
CREATE TABLE tbl_TouchLine (nMarketSegmentId INT NOT NULL, nToken INT NOT NULL, nLastUpdateTime INT NOT NULL DEFAULT 0, nLastTradedTime INT NOT NULL DEFAULT 0,
  nTotalQuantityTraded INT NOT NULL DEFAULT 0, nLastTradedPrice INT NOT NULL DEFAULT 0, nClose INT NOT NULL DEFAULT 0, nOpen INT NOT NULL DEFAULT 0,
  nHigh INT NOT NULL DEFAULT 0, nLow INT NOT NULL DEFAULT 0, nLastTradedQuantity INT NOT NULL DEFAULT 0, nAvgTradedPrice INT NOT NULL DEFAULT 0,
  nTotalBuyQuantity INT NOT NULL DEFAULT 0, nTotalSellQuantity INT NOT NULL DEFAULT 0, nOpenInterest INT NOT NULL DEFAULT 0, pDPR VARCHAR(40) NOT NULL DEFAULT '',
  nLifeTimeHigh INT NOT NULL DEFAULT 0, nLifeTimeLow INT NOT NULL DEFAULT 0, nDecimalLocator INT NOT NULL DEFAULT 100, nPercentageChange DECIMAL(8,2) NOT NULL DEFAULT 0,
  nBestFiveBuyQuantity1 INT NOT NULL DEFAULT 0, nBestFiveBuyPrice1 INT NOT NULL DEFAULT 0, nBestFiveSellQuantity1 INT NOT NULL DEFAULT 0, nBestFiveSellPrice1 INT NOT NULL DEFAULT 0,
  nBestFiveBuyQuantity2 INT NOT NULL DEFAULT 0, nBestFiveBuyPrice2 INT NOT NULL DEFAULT 0, nBestFiveSellQuantity2 INT NOT NULL DEFAULT 0, nBestFiveSellPrice2 INT NOT NULL DEFAULT 0,
  nBestFiveBuyQuantity3 INT NOT NULL DEFAULT 0, nBestFiveBuyPrice3 INT NOT NULL DEFAULT 0, nBestFiveSellQuantity3 INT NOT NULL DEFAULT 0, nBestFiveSellPrice3 INT NOT NULL DEFAULT 0,
  nBestFiveBuyQuantity4 INT NOT NULL DEFAULT 0, nBestFiveBuyPrice4 INT NOT NULL DEFAULT 0, nBestFiveSellQuantity4 INT NOT NULL DEFAULT 0, nBestFiveSellPrice4 INT NOT NULL DEFAULT 0,
  nBestFiveBuyQuantity5 INT NOT NULL DEFAULT 0, nBestFiveBuyPrice5 INT NOT NULL DEFAULT 0, nBestFiveSellQuantity5 INT NOT NULL DEFAULT 0, nBestFiveSellPrice5 INT NOT NULL DEFAULT 0,
  PRIMARY KEY (nMarketSegmentId, nToken));
INSERT INTO tbl_TouchLine (nMarketSegmentId, nToken, nTotalQuantityTraded, nLastTradedPrice, nClose, nOpen, nHigh, nLow, pDPR,
  nBestFiveBuyQuantity1, nBestFiveBuyPrice1, nBestFiveSellQuantity1, nBestFiveSellPrice1) VALUES
 (1, 1594, 120000, 150000, 149000, 149500, 151000, 148500, '1341.00-1639.00', 50, 149995, 40, 150005),
 (8, 500209, 80000, 150010, 149000, 149500, 151000, 148500, '1341.00-1639.00', 20, 150000, 30, 150020),
 (2, 35001, 5000, 2410000, 2400000, 2400000, 2420000, 2395000, '2160.00-2640.00', 75, 2409950, 150, 2410050),
 (2, 35002, 3000, 15000, 14000, 14200, 15500, 13900, '50.00-300.00', 75, 14995, 75, 15005);
UPDATE tbl_TouchLine SET nPercentageChange = (nLastTradedPrice - nClose) * 100 / nClose;

DELIMITER //
-- the scrips listed in <ScripDetails><Sequence SegmentId=".." Token=".." Num=".."/>...</ScripDetails>, in that order, in the
-- session's tmp_Scrip (nOrder, nMarketSegmentId, nToken)
CREATE PROCEDURE stp_ScripsOfXml(IN sScripXml TEXT)
BEGIN
  DECLARE i INT DEFAULT 1;
  DECLARE n INT DEFAULT ExtractValue(sScripXml, 'count(//Sequence)');
  CREATE TEMPORARY TABLE IF NOT EXISTS tmp_Scrip (nOrder INT, nMarketSegmentId INT, nToken INT);
  DELETE FROM tmp_Scrip;
  WHILE i <= n DO
    INSERT INTO tmp_Scrip VALUES (i, ExtractValue(sScripXml, CONCAT('//Sequence[', i, ']/@SegmentId')), ExtractValue(sScripXml, CONCAT('//Sequence[', i, ']/@Token')));
    SET i = i + 1;
  END WHILE;
END //

-- the feed rows of the scrips of the XML, in its order
CREATE PROCEDURE stp_GetMarketWatchDetailsRevamp(IN sScripXml TEXT)
BEGIN
  CALL stp_ScripsOfXml(sScripXml);
  SELECT t.* FROM tmp_Scrip s JOIN tbl_TouchLine t ON t.nMarketSegmentId = s.nMarketSegmentId AND t.nToken = s.nToken ORDER BY s.nOrder;
END //

CREATE PROCEDURE stp_GetMarketWatchDetailsRevampForLTP(IN sScripXml TEXT)
BEGIN
  CALL stp_GetMarketWatchDetailsRevamp(sScripXml);
END //
DELIMITER ;

USE octrans;
-- the trades of the orders; prices in paise
CREATE TABLE tbl_Trade (nTradeId INT AUTO_INCREMENT PRIMARY KEY, nGatewayOrderNo INT NOT NULL, sTradeNo VARCHAR(30) NOT NULL, nTradeQty INT NOT NULL,
  nTradePrice DECIMAL(18,2) NOT NULL, nTradeTime INT NOT NULL DEFAULT 0);
-- the SOR (smart order routing) orders and their log
CREATE TABLE tbl_SORLog (nId INT AUTO_INCREMENT PRIMARY KEY, sUserCode VARCHAR(20) NOT NULL, SORID INT NOT NULL, NSEToken INT NOT NULL DEFAULT 0,
  NSEOrderQty INT NOT NULL DEFAULT 0, NSEOrderPrice DECIMAL(18,2) NOT NULL DEFAULT 0, NSELUT VARCHAR(20) NOT NULL DEFAULT '', NSEOrderNumber VARCHAR(20) NOT NULL DEFAULT '',
  BSEToken INT NOT NULL DEFAULT 0, BSEOrderQty INT NOT NULL DEFAULT 0, BSEOrderPrice DECIMAL(18,2) NOT NULL DEFAULT 0, BSELUT VARCHAR(20) NOT NULL DEFAULT '',
  BSEOrderNumber VARCHAR(20) NOT NULL DEFAULT '', OrderEntryTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, BuySell VARCHAR(4) NOT NULL, OrderQuantity INT NOT NULL,
  OrderPrice DECIMAL(18,2) NOT NULL, CombinedQty INT NOT NULL DEFAULT 0, CombinedWAP DECIMAL(18,2) NOT NULL DEFAULT 0, PreferredExch VARCHAR(10) NOT NULL DEFAULT '',
  SORLogDepth VARCHAR(500) NOT NULL DEFAULT '', dtCreated DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP);
-- multi-leg orders: one row a leg
CREATE TABLE tbl_MultiLegOrder (nId INT AUTO_INCREMENT PRIMARY KEY, sUserCode VARCHAR(20) NOT NULL, nLegOrderNo INT NOT NULL, nLeg INT NOT NULL,
  nGatewayOrderNo INT NOT NULL);

-- TRADER1's (D00002) seeded orders and trade: a traded NSE equity order and a pending GTD derivatives order
INSERT INTO tbl_Order (nGatewayOrderNo, sUserCode, sUserId, nClientOrderNo, nMarketSegmentId, nMappedSegmentId, nToken, sSymbol, sSeries, sInstrumentName,
  sExpiryDate, sStrikePrice, sOptionType, nBuySell, nQuantity, nDisclosedQty, nPrice, nTriggerPrice, nValidity, nDays, nOrderType, sProductType, sStatus,
  dtCreated, nMarketLot, sExchangeOrderNo, nTradedQty) VALUES
 (1, 'D00002', 'TRADER1', 1, 1, 1, 22, 'ACC', 'EQ', '', '', '0', '', 1, 5, 0, 210000, 0, 1, 0, 1, 'D', 'TRADED', CURRENT_DATE - INTERVAL 1 DAY, 1, '1100000000000001', 5),
 (2, 'D00002', 'TRADER1', 2, 2, 2, 35001, 'NIFTY', '', 'FUTIDX', '30DEC2026', '0', '', 2, 75, 0, 2420000, 0, 2, 5, 1, 'M', 'PENDING', CURRENT_DATE - INTERVAL 1 DAY, 75, '1200000000000002', 0);
INSERT INTO tbl_Trade (nGatewayOrderNo, sTradeNo, nTradeQty, nTradePrice) VALUES (1, '50000001', 5, 210000);
INSERT INTO tbl_MultiLegOrder (sUserCode, nLegOrderNo, nLeg, nGatewayOrderNo) VALUES ('D00002', 1, 1, 2);
INSERT INTO tbl_SORLog (sUserCode, SORID, NSEToken, NSEOrderQty, NSEOrderPrice, NSEOrderNumber, BSEToken, BSEOrderQty, BuySell, OrderQuantity, OrderPrice,
  CombinedQty, CombinedWAP, PreferredExch) VALUES ('D00002', 1, 1594, 10, 1500.00, '1', 500209, 0, 'BUY', 10, 1500.00, 10, 1500.00, 'NSE');

DELIMITER //
-- the user's orders, one column a tag (GatewayManager's order fields; 1 and 989 the mapped segment id, 515 the status,
-- 506 the pending quantity, 514 the error, 508 the AMO id); 0 or an empty filter matches any order; nValidity 0 any validity
CREATE PROCEDURE stp_OrderBookRows(IN sUserCode VARCHAR(20), IN nMarketSegmentId INT, IN nToken INT, IN sGatewayOrderNo VARCHAR(20),
  IN sSymbol VARCHAR(50), IN sExchangeOrdNo VARCHAR(30), IN sProductType VARCHAR(5), IN nValidity INT, IN sStatus VARCHAR(20), IN sClientOrderNo VARCHAR(20))
BEGIN
  SELECT '' AS `110012`, '' AS `900931`, '' AS `110014`, '' AS `110015`, '' AS `110016`, '' AS `110017`, '' AS `110018`,
         o.nMappedSegmentId AS `1`, o.nMappedSegmentId AS `989`, o.nToken AS `7`, o.nClientOrderNo AS `10`, o.nBuySell AS `11`, o.nQuantity AS `12`,
         '' AS `250`, o.nDisclosedQty AS `13`, o.nPrice AS `14`, o.nTriggerPrice AS `15`, o.nValidity AS `16`, o.sExchangeOrderNo AS `18`, o.nDays AS `21`,
         o.nGatewayOrderNo AS `28`, o.sSymbol AS `31`, o.sSeries AS `32`, o.sExpiryDate AS `33`, o.sStrikePrice AS `34`, o.sOptionType AS `35`,
         o.sInstrumentName AS `43`, o.nMarketLot AS `47`, o.nPriceTick AS `48`, o.nDecimalLocator AS `399`, o.nOrderType AS `72`, o.nOrderTime AS `254`,
         DATE_FORMAT(o.dtCreated, '%d/%m/%Y %H:%i:%s') AS `988`, o.sProductType AS `368`, o.sParticipantId AS `60`, o.nClientOrderNo AS `430`,
         o.nQuantity - o.nTradedQty AS `506`, o.sAMOId AS `508`, o.sErrorString AS `514`, o.sStatus AS `515`, '' AS `5040`, '' AS `462`, '' AS `57`,
         '' AS `901`, '' AS `902`, '' AS `903`, '' AS `904`, CAST(TIMESTAMPDIFF(SECOND, '1980-01-01', o.dtCreated) AS DECIMAL(18,0)) AS `5050`, '' AS `495`,
         IF(o.sStatus = 'PENDING', 'ACTIVE', o.sStatus) AS `7000`, o.sStatus AS Status, o.nDays AS `7007`
    FROM tbl_Order o
   WHERE o.sUserCode = sUserCode AND (IFNULL(nMarketSegmentId, 0) = 0 OR nMarketSegmentId IN (o.nMappedSegmentId, o.nMarketSegmentId))
     AND (IFNULL(nToken, 0) = 0 OR o.nToken = nToken) AND (IFNULL(sGatewayOrderNo, '') IN ('', '0') OR o.nGatewayOrderNo = sGatewayOrderNo)
     AND (IFNULL(sSymbol, '') = '' OR o.sSymbol = sSymbol) AND (IFNULL(sExchangeOrdNo, '') = '' OR o.sExchangeOrderNo = sExchangeOrdNo)
     AND (IFNULL(sProductType, '') = '' OR o.sProductType = sProductType) AND (nValidity = 0 OR o.nValidity = nValidity)
     AND (IFNULL(sStatus, '') = '' OR o.sStatus = sStatus) AND (IFNULL(sClientOrderNo, '') IN ('', '0') OR o.nClientOrderNo = sClientOrderNo)
   ORDER BY o.nGatewayOrderNo DESC;
END //

CREATE PROCEDURE stp_GetOrderBookForLanteTor(IN sUserCode VARCHAR(20), IN nMarketSegmentId INT, IN nToken INT, IN sGatewayOrderNo VARCHAR(20),
  IN sSymbol VARCHAR(50), IN sExchangeOrdNo VARCHAR(30), IN nPOS INT, IN nSOR INT, IN nOrderType INT, IN nSPOS INT, IN sProductType VARCHAR(5))
BEGIN
  CALL stp_OrderBookRows(sUserCode, nMarketSegmentId, nToken, sGatewayOrderNo, sSymbol, sExchangeOrdNo, sProductType, 0, '', '');
END //

-- the REST API's filters: product type, status, client order number and order id (the gateway order number), "" or "0" any
CREATE PROCEDURE stp_GetOrderBookForIxtaVel(IN sUserCode VARCHAR(20), IN nMarketSegmentId INT, IN nToken INT, IN sGatewayOrderNo VARCHAR(20),
  IN sSymbol VARCHAR(50), IN sExchangeOrdNo VARCHAR(30), IN nPOS INT, IN nSOR INT, IN nOrderType INT, IN nSPOS INT, IN sProductType VARCHAR(5),
  IN sStatus VARCHAR(20), IN sClientOrderNo VARCHAR(20), IN sOrderId VARCHAR(20))
BEGIN
  CALL stp_OrderBookRows(sUserCode, nMarketSegmentId, nToken, IF(IFNULL(sOrderId, '') IN ('', '0'), sGatewayOrderNo, sOrderId), sSymbol, sExchangeOrdNo,
    sProductType, 0, sStatus, sClientOrderNo);
END //

-- the user's good-till-date orders (validity 2), in the order book's columns, with the GTD state (7000) and days (7007)
CREATE PROCEDURE stp_GetGTDOrderBookForIxtaVel(IN sUserCode VARCHAR(20), IN nMarketSegmentId INT, IN nToken INT, IN sGatewayOrderNo VARCHAR(20),
  IN sSymbol VARCHAR(50), IN sExchangeOrdNo VARCHAR(30), IN nPOS INT, IN nSOR INT, IN nOrderType INT, IN nSPOS INT, IN sProductType VARCHAR(5),
  IN sStatus VARCHAR(20), IN sClientOrderNo VARCHAR(20), IN sOrderId VARCHAR(20))
BEGIN
  CALL stp_OrderBookRows(sUserCode, nMarketSegmentId, nToken, IF(IFNULL(sOrderId, '') IN ('', '0'), sGatewayOrderNo, sOrderId), sSymbol, sExchangeOrdNo,
    sProductType, 2, sStatus, sClientOrderNo);
END //

-- the user's trades, one column a tag (12 and 14 the trade's quantity and price, 905 the trade number, 906 its time)
CREATE PROCEDURE stp_GetTradeBookForLanteTor(IN sUserCode VARCHAR(20), IN nMarketSegmentId INT, IN nToken INT, IN sGatewayOrderNo VARCHAR(20),
  IN sSymbol VARCHAR(50), IN nPOS INT, IN nSOR INT, IN nOrderType INT, IN nSPOS INT, IN nFrom INT, IN nTo INT)
BEGIN
  SELECT o.nMappedSegmentId AS `1`, o.nToken AS `7`, o.nClientOrderNo AS `10`, o.nBuySell AS `11`, t.nTradeQty AS `12`, t.nTradePrice AS `14`,
         o.sExchangeOrderNo AS `18`, o.nGatewayOrderNo AS `28`, o.sSymbol AS `31`, o.sSeries AS `32`, o.sExpiryDate AS `33`, o.sStrikePrice AS `34`,
         o.sOptionType AS `35`, o.sInstrumentName AS `43`, o.sParticipantId AS `60`, o.nOrderType AS `72`, o.sProductType AS `368`, o.nDecimalLocator AS `399`,
         t.sTradeNo AS `905`, t.nTradeTime AS `906`, '' AS `424`, o.nClientOrderNo AS `430`, '' AS `5000`, '' AS `5040`, '' AS `513`, '' AS `495`
    FROM tbl_Trade t JOIN tbl_Order o ON o.nGatewayOrderNo = t.nGatewayOrderNo
   WHERE o.sUserCode = sUserCode AND (IFNULL(nMarketSegmentId, 0) = 0 OR nMarketSegmentId IN (o.nMappedSegmentId, o.nMarketSegmentId))
     AND (IFNULL(nToken, 0) = 0 OR o.nToken = nToken) AND (IFNULL(sGatewayOrderNo, '') IN ('', '0') OR o.nGatewayOrderNo = sGatewayOrderNo)
     AND (IFNULL(sSymbol, '') = '' OR o.sSymbol = sSymbol)
   ORDER BY t.nTradeId DESC;
END //

CREATE PROCEDURE stp_GetTradeBookForIxtaVel(IN sUserCode VARCHAR(20), IN nMarketSegmentId INT, IN nToken INT, IN sGatewayOrderNo VARCHAR(20),
  IN sSymbol VARCHAR(50), IN nPOS INT, IN nSOR INT, IN nOrderType INT, IN nSPOS INT, IN nFrom INT, IN nTo INT)
BEGIN
  CALL stp_GetTradeBookForLanteTor(sUserCode, nMarketSegmentId, nToken, sGatewayOrderNo, sSymbol, nPOS, nSOR, nOrderType, nSPOS, nFrom, nTo);
END //

-- the legs of the user's multi-leg orders, in the order book's columns
CREATE PROCEDURE stp_GetMultiLegBookForIxtaVel(IN sUserCode VARCHAR(20), IN nLegIndicator INT, IN bIsHeaderRequired INT)
BEGIN
  SELECT m.nLegOrderNo, m.nLeg, o.nMappedSegmentId AS `1`, o.nToken AS `7`, o.nBuySell AS `11`, o.nQuantity AS `12`, o.nPrice AS `14`,
         o.nGatewayOrderNo AS `28`, o.sSymbol AS `31`, o.sInstrumentName AS `43`, o.sProductType AS `368`, o.sStatus AS `515`
    FROM tbl_MultiLegOrder m JOIN tbl_Order o ON o.nGatewayOrderNo = m.nGatewayOrderNo
   WHERE m.sUserCode = sUserCode AND (IFNULL(nLegIndicator, 0) = 0 OR m.nLeg = nLegIndicator) ORDER BY m.nLegOrderNo, m.nLeg;
END //

-- the highest SOR order number of the user's SOR log of the day
CREATE PROCEDURE stp_GetMaxSOROrderNumberLanteTor(IN sUserCode VARCHAR(20), IN sDay VARCHAR(50))
BEGIN
  SELECT CAST(IFNULL(MAX(l.SORID), 0) AS SIGNED INTEGER) FROM tbl_SORLog l WHERE l.sUserCode = sUserCode AND DATE(l.dtCreated) = CURDATE();
END //

CREATE PROCEDURE stp_GetSORLogBook(IN sUserCode VARCHAR(20))
BEGIN
  SELECT l.* FROM tbl_SORLog l WHERE l.sUserCode = sUserCode ORDER BY l.nId;
END //

-- the contracts of a symbol in a segment (normal or mapped id), for the exercise entry
CREATE PROCEDURE stp_GetExEntryDetails(IN sMarketSegmentId VARCHAR(20), IN sSymbol VARCHAR(50))
BEGIN
  SELECT s.nMarketSegmentId, s.nToken, s.sInstrumentName, s.sSymbol, s.nExpiryDate, s.nStrikePrice, s.sOptionType, s.nRegularLot
    FROM odin.tbl_ScripMaster s WHERE sMarketSegmentId IN (s.nMarketSegmentId, s.nSegmentId) AND s.sSymbol = sSymbol ORDER BY s.nExpiryDate, s.nStrikePrice;
END //
DELIMITER ;

-- how the order messages are shown: table 0 the survey-failure flag (sData), table 1 its reason text
CREATE TABLE tbl_OrderMessageConfig (sData VARCHAR(10) NOT NULL, sResponseString VARCHAR(200) NOT NULL);
INSERT INTO tbl_OrderMessageConfig VALUES ('0', '');

DELIMITER //
CREATE PROCEDURE stp_OCGetOrderMessagesConfig()
BEGIN
  SELECT c.sData FROM tbl_OrderMessageConfig c;
  SELECT c.sResponseString FROM tbl_OrderMessageConfig c;
END //
DELIMITER ;

USE ocprofile;
-- the order interface's users: the password as the library sends it at login (hexadecimal), and the dealer settings
CREATE TABLE tbl_OCUser (sUserId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL, sUserCode VARCHAR(20) NOT NULL, sHexPassword VARCHAR(200) NOT NULL,
  nProductTypeAllowed BIGINT NOT NULL, nAdminInitCanAllowed INT NOT NULL DEFAULT 0, sMarketProtection VARCHAR(50) NOT NULL DEFAULT '',
  sNewFeatLic VARCHAR(20) NOT NULL DEFAULT '0', nCategory INT NOT NULL DEFAULT 1, sParticipantCode VARCHAR(20) NOT NULL DEFAULT '',
  PRIMARY KEY (sUserId, sGroupId));
INSERT INTO tbl_OCUser VALUES ('TRADER1', 'GRP1', 'D00002', '0x5472616465313233', 15, 1, '', '0', 1, 'P0001');
-- the segments of the segment masks (a mapped segment id is its own bit) and the product types of each segment
-- (bits: 1 margin, 2 delivery, 4 margin plus, 8 MTF, 64 PTST)
CREATE TABLE tbl_MarketSegmentMaster (nMarketSegmentId INT PRIMARY KEY, nMask INT NOT NULL);
INSERT INTO tbl_MarketSegmentMaster SELECT DISTINCT s.nMarketSegmentId, s.nMarketSegmentId FROM odin.tbl_UserSegment s;
CREATE TABLE tbl_CRPProductType (sUserId VARCHAR(50) NOT NULL, nMarketSegmentId INT NOT NULL, sProductTypes VARCHAR(100) NOT NULL,
  PRIMARY KEY (sUserId, nMarketSegmentId));
INSERT INTO tbl_CRPProductType VALUES ('TRADER1', 1, '3'), ('TRADER1', 2, '3'), ('TRADER1', 8, '3'), ('TRADER1', 16, '3'), ('TRADER1', 2048, '3');

DELIMITER //
-- table 0: the group; 1: whether the order interface takes hexadecimal passwords; 2: its licensed features; 4: the dealer settings;
-- 5: the MCX-SX equity disclosed quantity percentage
CREATE PROCEDURE stp_GetOCLoginRelatedDetails(IN sUserId VARCHAR(50), IN sCounter VARCHAR(50), IN sFromSessionLogin VARCHAR(5), IN sPassword VARCHAR(200),
  IN sHexPassword VARCHAR(200))
BEGIN
  SELECT o.sGroupId FROM tbl_OCUser o WHERE o.sUserId = sUserId;
  SELECT s.sValue AS IsNewOC FROM tbl_Setting s WHERE s.sName = 'OC_VERSION';
  SELECT o.sNewFeatLic FROM tbl_OCUser o WHERE o.sUserId = sUserId;
  SELECT 1 FROM DUAL WHERE 1 = 0;
  SELECT CAST(o.nProductTypeAllowed AS CHAR) AS sClo1, o.nAdminInitCanAllowed, '' AS sCol3, o.sMarketProtection AS sClo5, o.sNewFeatLic
    FROM tbl_OCUser o WHERE o.sUserId = sUserId;
  SELECT s.sValue AS sDQPercentage FROM tbl_Setting s WHERE s.sName = 'MCXSX_DQ_PERCENTAGE';
END //

CREATE PROCEDURE stp_GetGroupId(IN sUserId VARCHAR(50))
BEGIN
  SELECT o.sGroupId FROM tbl_OCUser o WHERE o.sUserId = sUserId LIMIT 1;
END //

-- 0 when the session is live at the order interface (a login answered with code 0 and not logged out), else 1
CREATE PROCEDURE stp_CheckAndUpdateSessionId(IN sSessionId VARCHAR(64), IN cEncrypted CHAR(1), IN cUpdate CHAR(1), IN sUserId VARCHAR(50))
BEGIN
  DECLARE nResult INT;
  SELECT IF(COUNT(*) > 0, 0, 1) INTO nResult FROM tbl_OCLoginStatus l
   WHERE l.sSessionId = sSessionId AND l.sSessionId <> '' AND l.nLogonStatus = 1 AND l.nLogonStatusCode = '0';
  SELECT nResult;
END //

CREATE PROCEDURE stp_GetSessionId(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN sSessionId VARCHAR(64))
BEGIN
  SELECT COUNT(*) > 0 FROM tbl_OCLoginStatus l JOIN tbl_OCUser o ON o.sUserCode = l.sUserCode
   WHERE o.sUserId = sUserId AND l.sSessionId = sSessionId AND l.nLogonStatus = 1;
END //

-- the sessions of the front end at the order interface
CREATE TABLE tbl_XPlazaSession (sUserId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL, sSessionId VARCHAR(64) NOT NULL, PRIMARY KEY (sUserId, sSessionId));

CREATE PROCEDURE stp_ODINXPlazaInsert(IN sUserId VARCHAR(50), IN sSessionId VARCHAR(64), IN sGroupId VARCHAR(50))
BEGIN
  REPLACE INTO tbl_XPlazaSession VALUES (sUserId, IFNULL(sGroupId, ''), sSessionId);
END //

CREATE PROCEDURE stp_ODINXPlazaDelete(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN sSessionId VARCHAR(64))
BEGIN
  DELETE FROM tbl_XPlazaSession WHERE tbl_XPlazaSession.sUserId = sUserId AND tbl_XPlazaSession.sSessionId = sSessionId;
END //

CREATE PROCEDURE stp_GetOCVersion()
BEGIN
  SELECT s.sValue FROM tbl_Setting s WHERE s.sName = 'OC_VERSION';
END //

CREATE PROCEDURE stp_IsNSEFAOCOLAllowed()
BEGIN
  SELECT s.sValue FROM tbl_Setting s WHERE s.sName = 'NSE_FAO_COL_ALLOWED';
END //

CREATE PROCEDURE stp_GetOdinCategory(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT o.nCategory AS Category, o.sParticipantCode FROM tbl_OCUser o WHERE o.sUserId = sUserId;
END //

CREATE PROCEDURE stp_GetCRPProductTypes(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT c.nMarketSegmentId, c.sProductTypes FROM tbl_CRPProductType c WHERE c.sUserId = sUserId;
END //

CREATE PROCEDURE stp_GetMarketSegmentMaster()
BEGIN
  SELECT m.nMarketSegmentId, m.nMask FROM tbl_MarketSegmentMaster m;
END //
DELIMITER ;

USE octrans;
DELIMITER //
CREATE PROCEDURE stp_GetOCDealerSettingsForLanteTor()
BEGIN
  SELECT CAST(o.nProductTypeAllowed AS CHAR) AS sClo1, o.nAdminInitCanAllowed, '' AS sCol3, o.sMarketProtection AS sClo5, o.sNewFeatLic FROM ocprofile.tbl_OCUser o LIMIT 1;
END //

-- table 0: login switch and participant codes; 1: margin switches; 2: the allowed segments (mapped id, 1 or 0); 3: the product switch;
-- the switches are the user's own, from WEBADMIN's trading users
CREATE PROCEDURE stp_BasicUserDetails(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT t.nLoginAllowed AS LoginAllowed, o.sParticipantCode, o.sParticipantCode AS sDervParticipantCode, 0 AS nParticipantType
    FROM ocprofile.tbl_OCUser o JOIN webadmin.tbl_WAUser w ON w.sLoginUserId = o.sUserId AND w.sLoginGroupId = o.sGroupId
    JOIN webadmin.tbl_TradingUser t ON t.nWAUserId = w.nWAUserId WHERE o.sUserId = sUserId AND o.sGroupId = sGroupId;
  SELECT t.nMarginPlusAllowed, t.nMarginAllowed, t.nBracketOrderSegments AS nBracketOrdAllowedSegments
    FROM webadmin.tbl_WAUser w JOIN webadmin.tbl_TradingUser t ON t.nWAUserId = w.nWAUserId WHERE w.sLoginUserId = sUserId AND w.sLoginGroupId = sGroupId;
  SELECT a.nMarketSegmentId, IF(a.nValue = 1, 'ON', 'OFF') AS nValue FROM odin.tbl_UserSegment a WHERE a.sUserId = sUserId;
  SELECT CAST(o.nProductTypeAllowed AS CHAR) AS sClo1 FROM ocprofile.tbl_OCUser o WHERE o.sUserId = sUserId;
END //
DELIMITER ;

USE ocprofile;
-- the OC session store: the tokens the front end registered (createsession)
CREATE TABLE tbl_OCSessionStore (sUserId VARCHAR(50) NOT NULL, sToken VARCHAR(64) NOT NULL, PRIMARY KEY (sToken));
-- RESTUSER reaches the order interface through its REST API (password Rest123)
INSERT INTO tbl_OCUser (sUserId, sGroupId, sUserCode, sHexPassword, nProductTypeAllowed) VALUES ('RESTUSER', 'GRP1', 'D00003', '0x52657374313233', 15);

USE cache;
-- the user data the cache service keeps, by route, user and type (data as posted, JSON)
CREATE TABLE tbl_CacheEntry (sRoute VARCHAR(100) NOT NULL, sUserId VARCHAR(50) NOT NULL, sType VARCHAR(50) NOT NULL, sData TEXT NOT NULL,
  PRIMARY KEY (sRoute, sUserId, sType));

USE ocprofile;
DELIMITER //
-- the scrip master of the order interface (mapped segment id, or every segment), in the lookups' columns
CREATE PROCEDURE stp_GetScripMasterRevamp(IN sMarketSegmentId VARCHAR(20))
BEGIN
  SELECT s.sSymbol, s.sSeries, s.nExpiryDate, s.nMarketSegmentId, s.sOptionType, s.nStrikePrice, s.nToken, s.nRegularLot, s.nPriceTick,
         s.nPriceBdAttribute, s.sInstrumentName, s.sSecurityDesc, s.ISINCode, s.nFIIFlag, s.nMarginTypeIndicator, s.sGlobalNormalFlag, s.SPOS, s.SPOSTYPE
    FROM odin.tbl_ScripMaster s WHERE IFNULL(sMarketSegmentId, '') = '' OR s.nMarketSegmentId = sMarketSegmentId ORDER BY s.nMarketSegmentId, s.nToken;
END //

-- the scrips of a segment with their ISIN, for the reports
CREATE PROCEDURE stp_GetScripMasterMinRevamp(IN sMarketSegmentId VARCHAR(20))
BEGIN
  SELECT s.nMarketSegmentId, s.nToken, s.sSymbol, s.sSeries, s.sSecurityDesc, s.ISINCode AS sISINCode
    FROM odin.tbl_ScripMaster s WHERE IFNULL(sMarketSegmentId, '') = '' OR s.nMarketSegmentId = sMarketSegmentId ORDER BY s.nMarketSegmentId, s.nToken;
END //

CREATE PROCEDURE stp_GetISINCodeForToken(IN nToken INT, IN nMarketSegmentId INT)
BEGIN
  SELECT s.ISINCode FROM odin.tbl_ScripMaster s WHERE s.nToken = nToken AND nMarketSegmentId IN (s.nMarketSegmentId, s.nSegmentId) LIMIT 1;
END //
DELIMITER ;

USE feed;
-- the market status of each segment (mapped id) and market type (1 normal, 7 AMO)
CREATE TABLE tbl_MarketStatus (nMarketSegmentId INT NOT NULL, nMarketType INT NOT NULL, nSessionType INT NOT NULL DEFAULT 0, nMarketStatus INT NOT NULL,
  nSessionId INT NOT NULL DEFAULT 0, nLastUpdateTime VARCHAR(30) NOT NULL DEFAULT '', PRIMARY KEY (nMarketSegmentId, nMarketType));
INSERT INTO tbl_MarketStatus VALUES (1, 1, 0, 1, 0, ''), (1, 7, 0, 2, 0, ''), (2, 1, 0, 1, 0, ''), (8, 1, 0, 2, 0, '');

DELIMITER //
CREATE PROCEDURE stp_GetMarketStatus()
BEGIN
  SELECT m.nMarketSegmentId, m.nMarketType, m.nSessionType, m.nMarketStatus, m.nSessionId, m.nLastUpdateTime FROM tbl_MarketStatus m;
END //
DELIMITER ;

USE ocprofile;
-- market watch profiles: the user's named lists of scrips (normal segment id, token) and the predefined ones (user code '')
CREATE TABLE tbl_Profile (sUserCode VARCHAR(20) NOT NULL, nProfileId INT NOT NULL, sProfileName VARCHAR(50) NOT NULL, cDefault CHAR(1) NOT NULL DEFAULT 'D',
  sTemplateName VARCHAR(50) NOT NULL DEFAULT '', PRIMARY KEY (sUserCode, nProfileId));
CREATE TABLE tbl_ProfileScrip (sUserCode VARCHAR(20) NOT NULL, nProfileId INT NOT NULL, nSeq INT NOT NULL, nSegmentId INT NOT NULL, nToken INT NOT NULL,
  PRIMARY KEY (sUserCode, nProfileId, nSeq));
INSERT INTO tbl_Profile VALUES ('D00002', 1, 'MY WATCH', 'Y', ''), ('', 100, 'NIFTY LEADERS', 'D', '');
INSERT INTO tbl_ProfileScrip VALUES ('D00002', 1, 1, 1, 1594), ('D00002', 1, 2, 3, 500209), ('D00002', 1, 3, 2, 35001), ('', 100, 1, 1, 1594), ('', 100, 2, 1, 22);
-- the market watch's own copy of the users' templates
CREATE TABLE tbl_MWTemplate (nColumnProfileId INT NOT NULL, sUserCode VARCHAR(20) NOT NULL, nTemplateName VARCHAR(50) NOT NULL,
  sAssignedColumnsIDs VARCHAR(500) NOT NULL, sAssignedProfiles VARCHAR(100) NOT NULL, sSortByColumn VARCHAR(10) NOT NULL, cIsDefault CHAR(1) NOT NULL,
  PRIMARY KEY (nColumnProfileId, sUserCode, nTemplateName));

DELIMITER //
-- table 0: the profile's scrips (mapped segment id); table 1: the user's default profile
CREATE PROCEDURE stp_GetProfileDetailsRevamp(IN sUserCode VARCHAR(20), IN sProfileId VARCHAR(20), IN cFlag CHAR(1))
BEGIN
  SELECT s.nToken AS TokenNo, s.nMarketSegmentId AS MarketSegmentId, s.sSymbol AS Symbol, s.sOptionType AS OptionType, s.nStrikePrice AS StrikePrice,
         s.sInstrumentName AS InstrumentName, s.nExpiryDate AS ExpiryDate, s.sSeries AS Series, s.nRegularLot AS MarketLot, s.nPriceTick AS PriceTick,
         s.nPriceBdAttribute AS DecimalLocator, s.ISINCode AS ISIN, s.nToken AS OldToken, s.SPOS, s.SPOSTYPE, 0 AS ActualFaceValue, 0 AS CouponRate, 0 AS Frequency,
         0 AS Redumption, '' AS SettlementDate, 0 AS MonthsInYear, 0 AS DaysInMonth, '' AS LIP, '' AS NIP, 0 AS Period, 0 AS NoOfCoupons
    FROM tbl_ProfileScrip p JOIN odin.tbl_ScripMaster s ON s.nSegmentId = p.nSegmentId AND s.nToken = p.nToken
   WHERE p.sUserCode = sUserCode AND p.nProfileId = sProfileId ORDER BY p.nSeq;
  SELECT p.nProfileId AS ProfileId, p.sProfileName AS ProfileName FROM tbl_Profile p WHERE p.sUserCode = sUserCode AND p.cDefault = 'Y';
END //

CREATE PROCEDURE stp_GetSystemProfileDetails(IN sProfileName VARCHAR(50), IN nProfileId INT)
BEGIN
  CALL stp_GetProfileDetailsRevamp('', nProfileId, 'N');
END //

-- saves the profile (name, default flag, template) with the scrips of <ScripDetails><Sequence SegmentId Token Num/></ScripDetails>
CREATE PROCEDURE stp_SaveProfileTempDetails(IN sUserCode VARCHAR(20), IN sProfileName VARCHAR(50), IN nProfileId INT, IN sTemplateName VARCHAR(50),
  IN cDefault CHAR(1), IN sScripXml TEXT, IN nColumnProfileId INT, IN sAssignedColumns VARCHAR(500), IN sSortColumn VARCHAR(10),
  IN sAssignedProfiles VARCHAR(100), IN cTemplateDefault CHAR(1))
BEGIN
  DECLARE i INT DEFAULT 1;
  DECLARE n INT DEFAULT ExtractValue(sScripXml, 'count(//Sequence)');
  IF cDefault = 'Y' THEN
    UPDATE tbl_Profile p SET p.cDefault = 'D' WHERE p.sUserCode = sUserCode;
  END IF;
  REPLACE INTO tbl_Profile VALUES (sUserCode, nProfileId, sProfileName, cDefault, IFNULL(sTemplateName, ''));
  DELETE FROM tbl_ProfileScrip WHERE tbl_ProfileScrip.sUserCode = sUserCode AND tbl_ProfileScrip.nProfileId = nProfileId;
  WHILE i <= n DO
    INSERT INTO tbl_ProfileScrip VALUES (sUserCode, nProfileId, i, ExtractValue(sScripXml, CONCAT('//Sequence[', i, ']/@SegmentId')),
      ExtractValue(sScripXml, CONCAT('//Sequence[', i, ']/@Token')));
    SET i = i + 1;
  END WHILE;
END //

CREATE PROCEDURE stp_RemoveCurrentProfileRevamp(IN sUserCode VARCHAR(20), IN nProfileId INT, IN n1 INT, IN n2 INT, IN cFlag CHAR(1))
BEGIN
  DELETE FROM tbl_ProfileScrip WHERE tbl_ProfileScrip.sUserCode = sUserCode AND tbl_ProfileScrip.nProfileId = nProfileId;
  DELETE FROM tbl_Profile WHERE tbl_Profile.sUserCode = sUserCode AND tbl_Profile.nProfileId = nProfileId;
END //

CREATE PROCEDURE stp_ProfileRename(IN sUserCode VARCHAR(20), IN sOldName VARCHAR(50), IN sNewName VARCHAR(50), IN nProfileId INT)
BEGIN
  UPDATE tbl_Profile p SET p.sProfileName = sNewName WHERE p.sUserCode = sUserCode AND p.nProfileId = nProfileId AND p.sProfileName = sOldName;
END //

CREATE PROCEDURE stp_GetProfileTemplateName(IN sUserCode VARCHAR(20), IN sProfileName VARCHAR(50))
BEGIN
  SELECT p.sTemplateName FROM tbl_Profile p WHERE p.sUserCode = sUserCode AND p.sProfileName = sProfileName;
END //

-- the template that the user's listed profiles (names separated by | or ,) use
CREATE PROCEDURE stp_SetColTemplateDetails(IN sUserCode VARCHAR(20), IN sTemplateName VARCHAR(50), IN sAssignedProfiles VARCHAR(100))
BEGIN
  UPDATE tbl_Profile p SET p.sTemplateName = sTemplateName
   WHERE p.sUserCode = sUserCode AND FIND_IN_SET(p.sProfileName, REPLACE(IFNULL(sAssignedProfiles, ''), '|', ',')) > 0;
END //

-- the market watch's own copy of a user's template, kept when WEBADMIN's cannot be written
CREATE PROCEDURE stp_SetTemplateDetails(IN nColumnProfileId INT, IN sUserCode VARCHAR(20), IN sTemplateName VARCHAR(50), IN sAssignedColumns VARCHAR(500),
  IN sSortColumn VARCHAR(10), IN sAssignedProfiles VARCHAR(100), IN sDefault VARCHAR(5))
BEGIN
  REPLACE INTO tbl_MWTemplate VALUES (nColumnProfileId, sUserCode, IF(IFNULL(sTemplateName, '') = '', 'DEFAULT', sTemplateName), IFNULL(sAssignedColumns, ''),
    IFNULL(sAssignedProfiles, ''), IFNULL(sSortColumn, ''), IF(sDefault = '1', '1', '0'));
END //

CREATE PROCEDURE stp_DeleteUserTemplate(IN sUserCode VARCHAR(20), IN sTemplateName VARCHAR(50))
BEGIN
  DELETE FROM tbl_MWTemplate WHERE tbl_MWTemplate.sUserCode = sUserCode AND tbl_MWTemplate.nTemplateName = sTemplateName;
END //

-- the columns a market watch template can take (WEBADMIN's column profile 3)
CREATE PROCEDURE stp_GetTemplateColumns()
BEGIN
  SELECT c.sColumnId, c.sColumnName, c.nColumnWidth FROM webadmin.tbl_ReportColumn c WHERE c.nColumnProfileId = 3 ORDER BY c.sColumnId;
END //

-- the user's profiles (ProfileId, ProfileName, bDefault 1 for the default one, the number of scrips)
CREATE PROCEDURE stp_GetProfileListRevamp(IN sUserCode VARCHAR(20))
BEGIN
  SELECT p.nProfileId AS ProfileId, p.sProfileName AS ProfileName, IF(p.cDefault = 'Y', '1', '0') AS bDefault, '0' AS bLastViewedMobile,
         (SELECT COUNT(*) FROM tbl_ProfileScrip s WHERE s.sUserCode = p.sUserCode AND s.nProfileId = p.nProfileId) AS nScripCount
    FROM tbl_Profile p WHERE p.sUserCode = sUserCode ORDER BY p.nProfileId;
END //

CREATE PROCEDURE stp_GetProfileListRevampForSL(IN sUserCode VARCHAR(20))
BEGIN
  CALL stp_GetProfileListRevamp(sUserCode);
END //

CREATE PROCEDURE stp_GetProfileListRevampForFinalytics(IN sUserCode VARCHAR(20), IN bScripCount INT)
BEGIN
  CALL stp_GetProfileListRevamp(sUserCode);
END //

-- the scrips of a profile for the event scanner: the fourth column "1=<segment>$7=<token>"
CREATE PROCEDURE stp_GetProfileListDetailsForSL(IN sUserCode VARCHAR(20), IN sProfileId VARCHAR(20))
BEGIN
  SELECT ps.nProfileId, p.sProfileName, ps.nSeq, CONCAT('1=', ps.nSegmentId, '$7=', ps.nToken) AS sScrip FROM tbl_ProfileScrip ps
    JOIN tbl_Profile p ON p.sUserCode = ps.sUserCode AND p.nProfileId = ps.nProfileId WHERE ps.sUserCode = sUserCode AND ps.nProfileId = sProfileId ORDER BY ps.nSeq;
END //

CREATE PROCEDURE stp_GetProfileListDetailsRevampiWin(IN sUserCode VARCHAR(20), IN sProfileId VARCHAR(20))
BEGIN
  CALL stp_GetProfileDetailsRevamp(sUserCode, sProfileId, 'N');
END //
DELIMITER ;

USE cache;
-- the publishers that OMEx lists
CREATE TABLE tbl_OMExPublisher (sPublisherCode VARCHAR(20) PRIMARY KEY, sPublisherName VARCHAR(100) NOT NULL);
INSERT INTO tbl_OMExPublisher VALUES ('P01', 'Research Desk'), ('P02', 'Market Wire');

USE feed;
-- the indices' values (paise)
CREATE TABLE tbl_IndexFeed (nMarketSegmentId INT NOT NULL, nToken INT NOT NULL, nCurrentIndexValue INT NOT NULL, nClose INT NOT NULL,
  nDecimalLocator INT NOT NULL DEFAULT 100, PRIMARY KEY (nMarketSegmentId, nToken));
INSERT INTO tbl_IndexFeed VALUES (1, 26000, 2412000, 2400000, 100);

DELIMITER //
CREATE PROCEDURE stp_GetIndexData()
BEGIN
  SELECT i.nToken, i.nCurrentIndexValue, i.nClose, i.nMarketSegmentId, i.nDecimalLocator FROM tbl_IndexFeed i ORDER BY i.nToken;
END //

-- one scrip's touchline and best five (segment mapped id, token)
CREATE PROCEDURE stp_GetMarketWatchData(IN sScripXml TEXT, IN sType VARCHAR(5), IN nMarketSegmentId INT, IN nToken INT)
BEGIN
  SELECT t.* FROM tbl_TouchLine t WHERE t.nMarketSegmentId = nMarketSegmentId AND t.nToken = nToken;
END //
DELIMITER ;

USE feed;
-- each minute's prices of a scrip (Time in seconds from 1 Jan 1980)
CREATE TABLE tbl_MarketMovement (nMarketSegmentId INT NOT NULL, nToken INT NOT NULL, nTime INT NOT NULL, nOpen INT NOT NULL, nHigh INT NOT NULL, nLow INT NOT NULL,
  nClose INT NOT NULL, nVolume INT NOT NULL, PRIMARY KEY (nMarketSegmentId, nToken, nTime));
INSERT INTO tbl_MarketMovement VALUES (1, 1594, 1480000000, 149500, 149800, 149400, 149700, 1200), (1, 1594, 1480000060, 149700, 150100, 149600, 150000, 900);

DELIMITER //
CREATE PROCEDURE stp_GetAuctionStatus(IN nMarketSegmentId INT)
BEGIN
  SELECT m.nMarketSegmentId, m.nMarketType, m.nSessionType, m.nMarketStatus, m.nSessionId FROM tbl_MarketStatus m WHERE m.nMarketSegmentId = nMarketSegmentId;
END //

CREATE PROCEDURE stp_GetAllAuctionStatus()
BEGIN
  SELECT m.nMarketSegmentId, m.nMarketType, m.nSessionType, m.nMarketStatus, m.nSessionId FROM tbl_MarketStatus m;
END //

CREATE PROCEDURE stp_GetPeriodicMarketMovementData(IN nToken INT, IN nMarketSegmentId INT, IN nWithSeconds INT)
BEGIN
  SELECT m.nTime AS Time, m.nOpen, m.nHigh, m.nLow, m.nClose, (m.nHigh + m.nLow + m.nClose) DIV 3 AS nATP, m.nVolume AS nTotalQtyTraded,
         m.nVolume * ((m.nHigh + m.nLow + m.nClose) DIV 3) AS nTotalvalueTraded FROM tbl_MarketMovement m
   WHERE m.nToken = nToken AND m.nMarketSegmentId = nMarketSegmentId ORDER BY m.nTime;
END //
DELIMITER ;

USE ocprofile;
-- the exchanges' messages, and the order interface's and manager's clocks
CREATE TABLE tbl_ExchMessage (nId INT AUTO_INCREMENT PRIMARY KEY, SegmentId INT NOT NULL, sMessage VARCHAR(500) NOT NULL,
  dtMessage DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP);
INSERT INTO tbl_ExchMessage (SegmentId, sMessage) VALUES (1, 'Market opens at 09:15'), (2, 'F&O expiry on 30 Dec');

DELIMITER //
CREATE PROCEDURE stp_GetExchMessages(IN nMarketSegmentId INT, IN nHours INT, IN nFromiWin INT)
BEGIN
  SELECT e.SegmentId, DATE_FORMAT(e.dtMessage, '%d/%m/%Y %H:%i') AS `Date & Time`, e.sMessage AS Message FROM tbl_ExchMessage e
   WHERE (IFNULL(nMarketSegmentId, 0) = 0 OR e.SegmentId = nMarketSegmentId)
     AND (IFNULL(nHours, 0) = 0 OR e.dtMessage >= NOW() - INTERVAL nHours HOUR) ORDER BY e.nId DESC;
END //
DELIMITER ;

USE octrans;
DELIMITER //
-- the manager's and the order interface's clocks (the same machine here)
CREATE PROCEDURE stp_GetManagerDateTime(IN sUserCode VARCHAR(20))
BEGIN
  SELECT DATE_FORMAT(NOW(), '%d/%m/%Y %H:%i:%s') AS ManagerDateTime;
END //

CREATE PROCEDURE stp_GetLBSManagerDateTime(IN sUserCode VARCHAR(20))
BEGIN
  SELECT DATE_FORMAT(NOW(), '%d/%m/%Y %H:%i:%s') AS ManagerDateTime;
END //

CREATE PROCEDURE stp_GetOCManagerDiff(IN sUserCode VARCHAR(20))
BEGIN
  SELECT CAST(s.sValue AS INT) AS nDiff FROM tbl_Setting s WHERE s.sName = 'OC_MANAGER_DIFF';
END //

CREATE PROCEDURE stp_GetManagerCurrentDateTime(IN sUserCode VARCHAR(20))
BEGIN
  SELECT DATE_FORMAT(NOW(), '%d/%m/%Y %H:%i:%s') AS ManagerDateTime;
END //
DELIMITER ;

USE feed;
DELIMITER //
-- the DPR and lifetime high and low of the scrips of <ScripDetails><Sequence SegmentId Token/></ScripDetails>
CREATE PROCEDURE stp_GetDPRLifeTimeHighLowForLanteTor(IN sScripXml TEXT)
BEGIN
  CALL stp_ScripsOfXml(sScripXml);
  SELECT t.nMarketSegmentId, t.nToken, t.pDPR, t.nLifeTimeHigh, t.nLifeTimeLow, t.nDecimalLocator FROM tmp_Scrip s
    JOIN tbl_TouchLine t ON t.nMarketSegmentId = s.nMarketSegmentId AND t.nToken = s.nToken ORDER BY s.nOrder;
END //
DELIMITER ;

USE pg;
-- the funds of users who trade through the payment gateway only (no ODIN limits): IPO and mutual fund money
CREATE TABLE tbl_NonOdinFunds (sUserId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL, nLine INT NOT NULL, sSign VARCHAR(2) NOT NULL,
  sDescription VARCHAR(100) NOT NULL, nIPO DECIMAL(16, 2) NOT NULL, nMF DECIMAL(16, 2) NOT NULL, PRIMARY KEY (sUserId, sGroupId, nLine));
INSERT INTO tbl_NonOdinFunds VALUES ('WEBUSER', 'GRP1', 1, '', 'Funds Transferred', 15000.00, 5000.00), ('WEBUSER', 'GRP1', 2, '=', 'Available', 15000.00, 5000.00);
DELIMITER //
CREATE PROCEDURE stp_GenerateFundsViewForNonOdinUser(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT f.sSign, f.sDescription, f.nIPO, f.nMF, f.nIPO + f.nMF AS nTotal FROM tbl_NonOdinFunds f WHERE f.sUserId = sUserId AND f.sGroupId = sGroupId ORDER BY f.nLine;
END //
DELIMITER ;

USE pg;
-- the periodicities that a manager version combines across exchanges (a bit each)
CREATE TABLE tbl_ManagerPeriodicity (sManagerVersion VARCHAR(20) PRIMARY KEY, nPeriodicity BIGINT NOT NULL);
INSERT INTO tbl_ManagerPeriodicity VALUES ('10.0.0.5', 8191);
DELIMITER //
CREATE PROCEDURE stp_GetAllExchangeCombinedPeriodicity(IN sManagerVersion VARCHAR(20))
BEGIN
  SELECT p.nPeriodicity FROM tbl_ManagerPeriodicity p WHERE p.sManagerVersion = sManagerVersion;
END //
DELIMITER ;

USE mf;
-- the products a user may move funds to (allocation) and from (withdrawal)
CREATE TABLE tbl_FundAllocProduct (sUserId VARCHAR(50) NOT NULL, sProduct VARCHAR(20) NOT NULL, bAllocation INT NOT NULL, bWithdrawal INT NOT NULL,
  PRIMARY KEY (sUserId, sProduct));
INSERT INTO tbl_FundAllocProduct VALUES ('TRADER1', 'EQUITY', 1, 1), ('TRADER1', 'MF', 1, 0), ('TRADER1', 'IPO', 1, 1);
DELIMITER //
CREATE PROCEDURE stp_FundAllocConfigGetAllowedProductsAllocation(IN sUserId VARCHAR(50))
BEGIN
  SELECT f.sProduct FROM tbl_FundAllocProduct f WHERE f.sUserId = sUserId AND f.bAllocation = 1 ORDER BY f.sProduct;
END //

CREATE PROCEDURE stp_FundAllocConfigGetAllowedProductsWithdrawal(IN sUserId VARCHAR(50))
BEGIN
  SELECT f.sProduct FROM tbl_FundAllocProduct f WHERE f.sUserId = sUserId AND f.bWithdrawal = 1 ORDER BY f.sProduct;
END //
DELIMITER ;

USE feed;
DELIMITER //
-- the last traded price (rupees) of each ISIN of <ISINDetails><Sequence ISINCode/></ISINDetails> that is traded, from its NSE scrip first
CREATE PROCEDURE stp_GetLTPforConsolidateNetPosition(IN sISINXml TEXT)
BEGIN
  DECLARE i INT DEFAULT 1;
  DECLARE n INT DEFAULT ExtractValue(sISINXml, 'count(//Sequence)');
  CREATE TEMPORARY TABLE IF NOT EXISTS tmp_ISIN (sISINCode VARCHAR(20));
  DELETE FROM tmp_ISIN;
  WHILE i <= n DO
    INSERT INTO tmp_ISIN VALUES (ExtractValue(sISINXml, CONCAT('//Sequence[', i, ']/@ISINCode')));
    SET i = i + 1;
  END WHILE;
  SELECT i.sISINCode, (SELECT ROUND(t.nLastTradedPrice / 100, 2) FROM odin.tbl_ScripMaster s JOIN tbl_TouchLine t ON t.nMarketSegmentId = s.nMarketSegmentId
     AND t.nToken = s.nToken WHERE s.ISINCode = i.sISINCode ORDER BY s.nMarketSegmentId LIMIT 1) AS nLTP FROM tmp_ISIN i HAVING nLTP IS NOT NULL;
END //
DELIMITER ;
