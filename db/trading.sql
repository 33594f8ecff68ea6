-- The trading library's other databases, reached through UserInfo and the trading params: the order interface's
-- profile (ocprofile) and transaction (octrans) databases, the market feed (feed), the payment gateway (pg) and mutual funds (mf)
DROP DATABASE IF EXISTS ocprofile;
DROP DATABASE IF EXISTS octrans;
DROP DATABASE IF EXISTS feed;
DROP DATABASE IF EXISTS pg;
DROP DATABASE IF EXISTS mf;
CREATE DATABASE ocprofile CHARACTER SET utf8mb4;
CREATE DATABASE octrans CHARACTER SET utf8mb4;
CREATE DATABASE feed CHARACTER SET utf8mb4;
CREATE DATABASE pg CHARACTER SET utf8mb4;
CREATE DATABASE mf CHARACTER SET utf8mb4;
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

USE ocprofile;
-- the login state that the order interface keeps for each user code (written when it answers a login request)
CREATE TABLE tbl_OCLoginStatus (sUserCode VARCHAR(20) PRIMARY KEY, nLogonStatus INT NOT NULL DEFAULT 0, sSessionId VARCHAR(50) NOT NULL DEFAULT '',
  nLogonStatusCode VARCHAR(10) NOT NULL DEFAULT '', sGroupId VARCHAR(50) NOT NULL DEFAULT '', nExpiryDays INT NOT NULL DEFAULT 0,
  sLogonMessage VARCHAR(200) NOT NULL DEFAULT '', nLastLogonTime INT NOT NULL DEFAULT 0, nLoginAllowed INT NOT NULL DEFAULT 0,
  nStatus INT NOT NULL DEFAULT 0, TermId VARCHAR(20) NOT NULL DEFAULT '', nViewAllowed INT NOT NULL DEFAULT 0, nLoginType INT NOT NULL DEFAULT 0);

DELIMITER //
CREATE PROCEDURE stp_GetAllOCDetailsForUser(IN sUserCode VARCHAR(20), IN sExchangesAllowed VARCHAR(100))
BEGIN
  SELECT CAST(l.nLogonStatus AS CHAR) AS nLogonStatus, l.sSessionId, l.nLogonStatusCode, l.sGroupId, l.nExpiryDays, l.sLogonMessage,
         l.nLastLogonTime, l.nLoginAllowed, l.nStatus, l.sUserCode AS UserCode, l.TermId, l.nViewAllowed, l.nLoginType
    FROM tbl_OCLoginStatus l WHERE l.sUserCode = sUserCode;
END //
DELIMITER ;

USE octrans;
-- every request the gateway stand-in read from the gateway queues
CREATE TABLE tbl_GatewayMessage (nId INT AUTO_INCREMENT PRIMARY KEY, sQueue VARCHAR(200) NOT NULL, sLabel VARCHAR(50) NOT NULL DEFAULT '',
  sMessage TEXT NOT NULL, dtReceived DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP);
-- the orders the gateway accepted; prices as sent (paise)
CREATE TABLE tbl_Order (nGatewayOrderNo INT AUTO_INCREMENT PRIMARY KEY, sUserCode VARCHAR(20) NOT NULL, sUserId VARCHAR(50) NOT NULL,
  nClientOrderNo INT NOT NULL, nMarketSegmentId INT NOT NULL, nToken INT NOT NULL, sSymbol VARCHAR(50) NOT NULL, sSeries VARCHAR(10) NOT NULL,
  sInstrumentName VARCHAR(10) NOT NULL, sExpiryDate VARCHAR(20) NOT NULL, sStrikePrice VARCHAR(20) NOT NULL, sOptionType VARCHAR(2) NOT NULL,
  nBuySell INT NOT NULL, nQuantity INT NOT NULL, nDisclosedQty INT NOT NULL, nPrice DECIMAL(18,2) NOT NULL, nTriggerPrice DECIMAL(18,2) NOT NULL,
  nValidity INT NOT NULL, nOrderType INT NOT NULL, sProductType VARCHAR(5) NOT NULL, sStatus VARCHAR(20) NOT NULL,
  dtCreated DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP);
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
 (2, 35001, 5000, 2410000, 2400000, 2400000, 2420000, 2395000, '2160.00-2640.00', 75, 2409950, 150, 2410050);

DELIMITER //
-- the scrips listed in <ScripDetails><Sequence SegmentId=".." Token=".." Num=".."/>...</ScripDetails>, in that order
CREATE PROCEDURE stp_GetMarketWatchDetailsRevamp(IN sScripXml TEXT)
BEGIN
  DECLARE i INT DEFAULT 1;
  DECLARE n INT DEFAULT ExtractValue(sScripXml, 'count(//Sequence)');
  CREATE TEMPORARY TABLE IF NOT EXISTS tmp_Scrip (nOrder INT, nMarketSegmentId INT, nToken INT);
  DELETE FROM tmp_Scrip;
  WHILE i <= n DO
    INSERT INTO tmp_Scrip VALUES (i, ExtractValue(sScripXml, CONCAT('//Sequence[', i, ']/@SegmentId')), ExtractValue(sScripXml, CONCAT('//Sequence[', i, ']/@Token')));
    SET i = i + 1;
  END WHILE;
  SELECT t.* FROM tmp_Scrip s JOIN tbl_TouchLine t ON t.nMarketSegmentId = s.nMarketSegmentId AND t.nToken = s.nToken ORDER BY s.nOrder;
END //

CREATE PROCEDURE stp_GetMarketWatchDetailsRevampForLTP(IN sScripXml TEXT)
BEGIN
  CALL stp_GetMarketWatchDetailsRevamp(sScripXml);
END //
DELIMITER ;
