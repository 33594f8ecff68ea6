-- ODIN (OM) database: the dealers and manager version of the charts site's RMS requests, and the trading library's scrip master
DROP DATABASE IF EXISTS odin;
CREATE DATABASE odin CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'backend'@'localhost' IDENTIFIED BY 'backend';
CREATE USER IF NOT EXISTS 'backend'@'127.0.0.1' IDENTIFIED BY 'backend';
GRANT ALL ON odin.* TO 'backend'@'localhost';
GRANT ALL ON odin.* TO 'backend'@'127.0.0.1';
USE odin;

CREATE TABLE tbl_DealerCode (sUserId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL, sDealerCode VARCHAR(6) NOT NULL, sGroupCode VARCHAR(6) NOT NULL,
  PRIMARY KEY (sUserId, sGroupId));
INSERT INTO tbl_DealerCode VALUES ('DEALER1', 'GRP1', 'D00001', 'G00001'), ('TRADER1', 'GRP1', 'D00002', 'G00001');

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
  SPOS VARCHAR(4) NOT NULL DEFAULT '0', SPOSTYPE VARCHAR(4) NOT NULL DEFAULT '0', nBasePrice INT NOT NULL DEFAULT 0, PRIMARY KEY (nMarketSegmentId, nToken));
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
-- scrips of a segment (normal id) matching the given fields; an empty field, "0" or 0 matches any value
CREATE PROCEDURE stp_SymbolLookUpforLanteTor(IN nSegmentId INT, IN sInstrumentName VARCHAR(10), IN sToken VARCHAR(20), IN sSymbol VARCHAR(50),
  IN sSeries VARCHAR(10), IN sExpiryDate VARCHAR(20), IN sStrikePrice VARCHAR(20), IN sOptionType VARCHAR(2), IN cTradeable CHAR(1),
  IN sSecurityDesc VARCHAR(100))
BEGIN
  SELECT s.sSymbol, s.sSeries, s.nExpiryDate, s.nMarketSegmentId, s.sOptionType, s.nStrikePrice, s.nToken, s.nRegularLot, s.nPriceTick,
         s.nPriceBdAttribute, s.sInstrumentName, s.sSecurityDesc, s.ISINCode, s.nFIIFlag, s.nMarginTypeIndicator, s.sGlobalNormalFlag,
         s.SPOS, s.SPOSTYPE
    FROM tbl_ScripMaster s
   WHERE s.nSegmentId = nSegmentId AND s.sInstrumentName = IFNULL(sInstrumentName, '')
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

-- table 0: the underlying future of an option and its warning percentage; table 1: the strikes (rupees) of the options of the same expiry
CREATE PROCEDURE stp_MarginPlusParamForOptions(IN sToken VARCHAR(20), IN nMarketSegmentId INT, IN sInstrumentName VARCHAR(10), IN sSymbol VARCHAR(50),
  IN sExpiryDate VARCHAR(20), IN cFlag CHAR(1))
BEGIN
  SELECT f.nToken AS nAssetToken, IFNULL(p.nWarningPercent, 0) AS nWarningPercent
    FROM tbl_ScripMaster o JOIN tbl_ScripMaster f ON f.nMarketSegmentId = o.nMarketSegmentId AND f.sSymbol = o.sSymbol
     AND f.nExpiryDate = o.nExpiryDate AND f.sInstrumentName LIKE 'FUT%'
    LEFT JOIN tbl_MarginPlusParams p ON p.nMarketSegmentId = o.nMarketSegmentId AND p.sInstrumentName = o.sInstrumentName AND p.sProductType = 'MP'
   WHERE o.nMarketSegmentId = nMarketSegmentId AND o.nToken = sToken;
  SELECT CAST(ROUND(o.nStrikePrice / o.nPriceBdAttribute, 2) + 0 AS CHAR) AS StrikePrice
    FROM tbl_ScripMaster s JOIN tbl_ScripMaster o ON o.nMarketSegmentId = s.nMarketSegmentId AND o.sSymbol = s.sSymbol
     AND o.nExpiryDate = s.nExpiryDate AND o.sInstrumentName = s.sInstrumentName
   WHERE s.nMarketSegmentId = nMarketSegmentId AND s.nToken = sToken ORDER BY o.nStrikePrice;
END //

-- the previous close (paise) of a scrip
CREATE PROCEDURE stp_GetBhavCopyDataForLanteTor(IN nMarketSegmentId INT, IN sToken VARCHAR(20))
BEGIN
  SELECT s.nBasePrice AS PrevClose FROM tbl_ScripMaster s WHERE s.nMarketSegmentId = nMarketSegmentId AND s.nToken = sToken;
END //
DELIMITER ;
