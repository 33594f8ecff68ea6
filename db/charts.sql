-- CHARTS_INTRADAY and CHARTS_HISTORIC databases of the charts site (one MariaDB database: no procedure names clash).
-- Times are seconds since 1980-01-01.
DROP DATABASE IF EXISTS charts;
CREATE DATABASE charts CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'backend'@'localhost' IDENTIFIED BY 'backend';
CREATE USER IF NOT EXISTS 'backend'@'127.0.0.1' IDENTIFIED BY 'backend';
GRANT ALL ON charts.* TO 'backend'@'localhost';
GRANT ALL ON charts.* TO 'backend'@'127.0.0.1';
USE charts;

CREATE TABLE tbl_MarketTick (
  nMarketSegmentId INT NOT NULL, nToken INT NOT NULL, nLastUpdateTime INT NOT NULL,
  nLastTradedPrice DECIMAL(12,2) NOT NULL, nLastTradedQuantity INT NOT NULL,
  nTotalValueTraded DECIMAL(18,2) NOT NULL, nOpenInterest INT NOT NULL,
  PRIMARY KEY (nMarketSegmentId, nToken, nLastUpdateTime));

-- nChartType: 0 daily, 1 weekly, 2 monthly, 3 quarterly, 4 yearly
-- sData as the feed packs it: open, high above open, low below open, close above low (in paise), volume (the readers unpack it)
CREATE TABLE tbl_HistoricData (
  nMarketSegmentId INT NOT NULL, nToken INT NOT NULL, nChartType INT NOT NULL, nLastUpdatedDate INT NOT NULL, sData VARCHAR(200) NOT NULL,
  PRIMARY KEY (nMarketSegmentId, nToken, nChartType, nLastUpdatedDate));

-- continuous series of a symbol's near (I), next (II) and far (III) contracts
CREATE TABLE tbl_ContinuousData (
  sSymbol VARCHAR(30) NOT NULL, sContinuous VARCHAR(5) NOT NULL, nChartType INT NOT NULL, nLastUpdatedDate INT NOT NULL, sData VARCHAR(200) NOT NULL,
  PRIMARY KEY (sSymbol, sContinuous, nChartType, nLastUpdatedDate));

CREATE TABLE tbl_ExpiryStrategy (
  nMarketSegmentId INT NOT NULL, nToken INT NOT NULL, nLastUpdateTime INT NOT NULL, nTotalQuantityTraded INT NOT NULL, nValue DECIMAL(18,2) NOT NULL,
  PRIMARY KEY (nMarketSegmentId, nToken, nLastUpdateTime));

SET @d = TIMESTAMPDIFF(SECOND, '1980-01-01', '2026-12-10 09:15:00');
INSERT INTO tbl_MarketTick VALUES
 (1, 22, @d, 2450.50, 100, 245050.00, 0), (1, 22, @d + 60, 2452.00, 50, 367650.00, 0),
 (1, 22, @d + 130, 2449.75, 75, 551381.25, 0), (1, 22, @d + 310, 2455.10, 20, 600483.25, 0),
 (2, 35001, @d, 18210.00, 75, 1365750.00, 120000), (2, 35001, @d + 45, 18215.50, 150, 3098075.00, 120150);
SET @h = TIMESTAMPDIFF(SECOND, '1980-01-01', '2026-12-07');
INSERT INTO tbl_HistoricData VALUES
 (1, 22, 0, @h, '243000,1800,490,1510,1200000'), (1, 22, 0, @h + 86400, '244020,1080,420,1180,980000'),
 (1, 22, 0, @h + 172800, '244780,450,680,890,1110000'), (1, 22, 1, @h, '240100,5130,300,5190,5400000'),
 (2, 35001, 0, @h, '1815000,8000,3000,8000,320000');
INSERT INTO tbl_ContinuousData VALUES
 ('NIFTY', 'I', 0, @h, '18150.00,18230.00,18120.00,18200.00,320000'), ('NIFTY', 'I', 0, @h + 86400, '18200.00,18260.00,18180.00,18240.00,298000'),
 ('NIFTY', 'II', 0, @h, '18250.00,18330.00,18220.00,18300.00,120000');
INSERT INTO tbl_ExpiryStrategy VALUES
 (2, 35001, @d, 75, 1365750.00), (2, 35001, @d + 45, 225, 4098075.00);

DELIMITER //
-- ticks after the last update time, within the last Days days of ticks
CREATE PROCEDURE stp_GetMarketTickInfoForChart(IN sMarketSegment VARCHAR(10), IN sToken VARCHAR(20), IN sLastUpdateTime VARCHAR(20), IN sDays VARCHAR(10))
BEGIN
  DECLARE nFrom INT;
  SELECT COALESCE(MAX(t.nLastUpdateTime), 0) - CAST(COALESCE(NULLIF(sDays, ''), '1') AS SIGNED) * 86400 INTO nFrom
    FROM tbl_MarketTick t WHERE t.nMarketSegmentId = sMarketSegment AND t.nToken = sToken;
  SELECT t.nLastUpdateTime, t.nLastTradedPrice, t.nLastTradedQuantity FROM tbl_MarketTick t
   WHERE t.nMarketSegmentId = sMarketSegment AND t.nToken = sToken
     AND t.nLastUpdateTime > GREATEST(nFrom, CAST(COALESCE(NULLIF(sLastUpdateTime, ''), '0') AS SIGNED))
   ORDER BY t.nLastUpdateTime;
END //

CREATE PROCEDURE stp_GetMarketTickInfoForChart_ATP(IN sMarketSegment VARCHAR(10), IN sToken VARCHAR(20), IN sLastUpdateTime VARCHAR(20), IN sDays VARCHAR(10))
BEGIN
  DECLARE nFrom INT;
  SELECT COALESCE(MAX(t.nLastUpdateTime), 0) - CAST(COALESCE(NULLIF(sDays, ''), '1') AS SIGNED) * 86400 INTO nFrom
    FROM tbl_MarketTick t WHERE t.nMarketSegmentId = sMarketSegment AND t.nToken = sToken;
  SELECT t.nLastUpdateTime, t.nLastTradedPrice, t.nLastTradedQuantity, t.nTotalValueTraded, t.nOpenInterest FROM tbl_MarketTick t
   WHERE t.nMarketSegmentId = sMarketSegment AND t.nToken = sToken
     AND t.nLastUpdateTime > GREATEST(nFrom, CAST(COALESCE(NULLIF(sLastUpdateTime, ''), '0') AS SIGNED))
   ORDER BY t.nLastUpdateTime;
END //

-- the ticks grouped in bars of nBarInterval minutes
CREATE PROCEDURE stp_GetOHLCMarketTickInfoForChart(IN sMarketSegment VARCHAR(10), IN sToken VARCHAR(20), IN sLastUpdateTime VARCHAR(20), IN sDays VARCHAR(10), IN nBarInterval INT)
BEGIN
  DECLARE nBar INT DEFAULT GREATEST(COALESCE(nBarInterval, 1), 1) * 60;
  DECLARE nFrom INT;
  SELECT COALESCE(MAX(t.nLastUpdateTime), 0) - CAST(COALESCE(NULLIF(sDays, ''), '1') AS SIGNED) * 86400 INTO nFrom
    FROM tbl_MarketTick t WHERE t.nMarketSegmentId = sMarketSegment AND t.nToken = sToken;
  SELECT b.nBarStart AS nOpenTime, b.nBarStart + nBar - 1 AS nCloseTime,
         (SELECT o.nLastTradedPrice FROM tbl_MarketTick o WHERE o.nMarketSegmentId = sMarketSegment AND o.nToken = sToken AND o.nLastUpdateTime = b.nFirst) AS nOpen,
         b.nHigh, b.nLow,
         (SELECT c.nLastTradedPrice FROM tbl_MarketTick c WHERE c.nMarketSegmentId = sMarketSegment AND c.nToken = sToken AND c.nLastUpdateTime = b.nLast) AS nClose
    FROM (SELECT t.nLastUpdateTime DIV nBar * nBar AS nBarStart, MIN(t.nLastUpdateTime) AS nFirst, MAX(t.nLastUpdateTime) AS nLast,
                 MAX(t.nLastTradedPrice) AS nHigh, MIN(t.nLastTradedPrice) AS nLow
            FROM tbl_MarketTick t
           WHERE t.nMarketSegmentId = sMarketSegment AND t.nToken = sToken
             AND t.nLastUpdateTime > GREATEST(nFrom, CAST(COALESCE(NULLIF(sLastUpdateTime, ''), '0') AS SIGNED))
           GROUP BY t.nLastUpdateTime DIV nBar) b
   ORDER BY b.nBarStart;
END //

-- the last sRecords rows (empty or 0: all) of the chart type after the last update date, oldest first (the same for continuous data)
CREATE PROCEDURE stp_GetHistoricTickInfoForChart(IN sMarketSegment VARCHAR(10), IN sToken VARCHAR(20), IN sLastUpdateTime VARCHAR(20), IN sChartType VARCHAR(5), IN sRecords VARCHAR(10))
BEGIN
  DECLARE nRecords INT DEFAULT CAST(COALESCE(NULLIF(NULLIF(sRecords, ''), '0'), '100000') AS SIGNED);
  SELECT r.nLastUpdatedDate, r.sData FROM (
    SELECT h.nLastUpdatedDate, h.sData FROM tbl_HistoricData h
     WHERE h.nMarketSegmentId = sMarketSegment AND h.nToken = sToken AND h.nChartType = CAST(COALESCE(NULLIF(sChartType, ''), '0') AS SIGNED)
       AND h.nLastUpdatedDate > CAST(COALESCE(NULLIF(sLastUpdateTime, ''), '0') AS SIGNED)
     ORDER BY h.nLastUpdatedDate DESC LIMIT nRecords) r
  ORDER BY r.nLastUpdatedDate;
END //

CREATE PROCEDURE stp_GetHistoricDataCD(IN sMarketSegment VARCHAR(10), IN sToken VARCHAR(20), IN sLastUpdateTime VARCHAR(20), IN sSymbol VARCHAR(30),
  IN sContinuous VARCHAR(5), IN sChartType VARCHAR(5), IN sRecords VARCHAR(10))
BEGIN
  DECLARE nRecords INT DEFAULT CAST(COALESCE(NULLIF(NULLIF(sRecords, ''), '0'), '100000') AS SIGNED);
  SELECT r.nLastUpdatedDate, r.sData FROM (
  SELECT c.nLastUpdatedDate, c.sData FROM tbl_ContinuousData c
   WHERE c.sSymbol = sSymbol AND c.sContinuous = sContinuous AND c.nChartType = CAST(COALESCE(NULLIF(sChartType, ''), '0') AS SIGNED)
     AND c.nLastUpdatedDate > CAST(COALESCE(NULLIF(sLastUpdateTime, ''), '0') AS SIGNED)
   ORDER BY c.nLastUpdatedDate DESC LIMIT nRecords) r
  ORDER BY r.nLastUpdatedDate;
END //

CREATE PROCEDURE stp_GetMarketTickInfoForExpiryStrategy(IN sMarketSegment VARCHAR(10), IN sToken VARCHAR(20), IN sLastUpdateTime VARCHAR(20))
BEGIN
  SELECT e.nLastUpdateTime, e.nTotalQuantityTraded, e.nValue FROM tbl_ExpiryStrategy e
   WHERE e.nMarketSegmentId = sMarketSegment AND e.nToken = sToken
     AND e.nLastUpdateTime > CAST(COALESCE(NULLIF(sLastUpdateTime, ''), '0') AS SIGNED)
   ORDER BY e.nLastUpdateTime;
END //
DELIMITER ;

DELIMITER //
-- the time of a scrip's last tick (the library passes the token first)
CREATE PROCEDURE stp_GetLastUpdateTimeOfTick(IN sToken VARCHAR(20), IN sMarketSegment VARCHAR(10))
BEGIN
  SELECT CAST(IFNULL(MAX(t.nLastUpdateTime), 0) AS CHAR) AS nLastUpdateTime FROM tbl_MarketTick t WHERE t.nMarketSegmentId = sMarketSegment AND t.nToken = sToken;
END //
DELIMITER ;
