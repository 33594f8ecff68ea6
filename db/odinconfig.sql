-- ODINCONFIG database of the charts site: chart templates and their data configuration
DROP DATABASE IF EXISTS odinconfig;
CREATE DATABASE odinconfig CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'backend'@'localhost' IDENTIFIED BY 'backend';
CREATE USER IF NOT EXISTS 'backend'@'127.0.0.1' IDENTIFIED BY 'backend';
GRANT ALL ON odinconfig.* TO 'backend'@'localhost';
GRANT ALL ON odinconfig.* TO 'backend'@'127.0.0.1';
USE odinconfig;

-- flags are stored as the texts "True" and "False"; sChartFTPPwd is Base64
CREATE TABLE tbl_ChartTemplate (
  sTemplateId VARCHAR(50) PRIMARY KEY, sDataDnlMode VARCHAR(30) NOT NULL DEFAULT '', sAllowManDataDwnld VARCHAR(5) NOT NULL DEFAULT '',
  sChngDataDwnldMode VARCHAR(5) NOT NULL DEFAULT '', sIntraContns VARCHAR(5) NOT NULL DEFAULT '', sHistoricContns VARCHAR(5) NOT NULL DEFAULT '',
  sChartURL VARCHAR(200) NOT NULL DEFAULT '', sChartFTPServerName VARCHAR(255) NOT NULL DEFAULT '', sChartFTPBasePath VARCHAR(255) NOT NULL DEFAULT '',
  sChartFTPUserName VARCHAR(50) NOT NULL DEFAULT '', sChartFTPPort VARCHAR(7) NOT NULL DEFAULT '', sChartFTPPwd VARCHAR(200) NOT NULL DEFAULT '');

CREATE TABLE tbl_ChartDataConfig (
  nId INT AUTO_INCREMENT PRIMARY KEY, sTemplateId VARCHAR(50) NOT NULL, nMapSegID INT NOT NULL, sExchSeg VARCHAR(50) NOT NULL,
  sDataType VARCHAR(20) NOT NULL, sTradingDays INT NOT NULL, sCompressMode VARCHAR(20) NOT NULL DEFAULT '', sTickDataDays INT NOT NULL);

CREATE TABLE tbl_DataDownloadMode (nDataModeId INT PRIMARY KEY, sDownloadMode VARCHAR(30) NOT NULL);
INSERT INTO tbl_DataDownloadMode VALUES (1, 'On Request'), (2, 'On Login'), (3, 'Automatic');

-- the order matters to the admin page: Intraday, then EOD
CREATE TABLE tbl_ChartDataType (nDataTypeId INT PRIMARY KEY, sDataType VARCHAR(20) NOT NULL);
INSERT INTO tbl_ChartDataType VALUES (1, 'Intraday'), (2, 'EOD');

CREATE TABLE tbl_CompressionMode (nOrder INT PRIMARY KEY, sCompressMode VARCHAR(20) NOT NULL, sMins VARCHAR(5) NOT NULL);
INSERT INTO tbl_CompressionMode VALUES (1, '1 Min', '1'), (2, '5 Min', '5'), (3, '15 Min', '15');

CREATE TABLE tbl_UserChartTemplate (sUserId VARCHAR(50) PRIMARY KEY, sTemplateId VARCHAR(50) NOT NULL);

INSERT INTO tbl_ChartTemplate VALUES ('DEFAULTCHARTTEMPLATE', 'On Request', 'True', 'False', 'True', 'False',
  'http://127.0.0.1:8081/Charts.aspx', 'ftp.charts.local', '/charts', 'chartuser', '21', 'Y2hhcnRwd2Q=');
INSERT INTO tbl_ChartDataConfig (sTemplateId, nMapSegID, sExchSeg, sDataType, sTradingDays, sCompressMode, sTickDataDays) VALUES
  ('DEFAULTCHARTTEMPLATE', 1, 'NSE Cash', 'Intraday', 5, '1 Min', 2),
  ('DEFAULTCHARTTEMPLATE', 1, 'NSE Cash', 'EOD', 200, '1 Min', 1),
  ('DEFAULTCHARTTEMPLATE', 2, 'NSE Derivatives', 'Intraday', 3, '5 Min', 1);

-- the RMS request queue and the OM database of each DIET user
CREATE TABLE tbl_DietOdinConfiguration (sUserId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL, sOCFVRequestPath VARCHAR(200) NOT NULL,
  sOCOdinDSNString VARCHAR(300) NOT NULL, PRIMARY KEY (sUserId, sGroupId));
INSERT INTO tbl_DietOdinConfiguration VALUES
 ('DEALER1', 'GRP1', 'localhost\\private$\\rmsqsrequest_om1', 'Server=127.0.0.1;Database=odin;User ID=backend;Password=backend'),
 ('NODEALER', 'GRP1', 'localhost\\private$\\rmsqsrequest_om1', 'Server=127.0.0.1;Database=odin;User ID=backend;Password=backend');

DELIMITER //
CREATE PROCEDURE stp_GetDietOdinConfiguration(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT d.sOCFVRequestPath, d.sOCOdinDSNString FROM tbl_DietOdinConfiguration d WHERE d.sUserId = sUserId AND d.sGroupId = sGroupId;
END //

CREATE PROCEDURE stp_GetDefaultChartTemplate(IN sTemplateType VARCHAR(50))
BEGIN
  SELECT t.sTemplateId FROM tbl_ChartTemplate t WHERE t.sTemplateId = sTemplateType ORDER BY t.sTemplateId;
END //

CREATE PROCEDURE stp_GetDefaultChartTemplateDetails(IN sTemplateId VARCHAR(50))
BEGIN
  SELECT t.sDataDnlMode, t.sAllowManDataDwnld, t.sChngDataDwnldMode, t.sIntraContns, t.sHistoricContns, t.sChartURL,
         t.sChartFTPServerName, t.sChartFTPBasePath, t.sChartFTPUserName, t.sChartFTPPort, t.sChartFTPPwd
    FROM tbl_ChartTemplate t WHERE t.sTemplateId = sTemplateId;
  SELECT m.sDownloadMode FROM tbl_DataDownloadMode m ORDER BY m.nDataModeId;
  SELECT d.sDataType FROM tbl_ChartDataType d ORDER BY d.nDataTypeId;
  SELECT c.sCompressMode FROM tbl_CompressionMode c ORDER BY c.nOrder;
  SELECT c.nId, c.sTemplateId, c.nMapSegID, c.sExchSeg, c.sDataType, c.sTradingDays, c.sCompressMode, c.sTickDataDays
    FROM tbl_ChartDataConfig c WHERE c.sTemplateId = sTemplateId ORDER BY c.nId;
END //

-- sChartDataConfig: <ChartConfigTemplate><ChartData><TI/><ES/><MSI/><DT/><TD/><CM/><TDD/></ChartData>...</ChartConfigTemplate>
CREATE PROCEDURE stp_SaveDefaultChartTemplate(IN sTemplateId VARCHAR(50), IN sDataDnlMode VARCHAR(30), IN sAllowManDataDwnld VARCHAR(5),
  IN sChngDataDwnldMode VARCHAR(5), IN sChartURL VARCHAR(200), IN sIntraContns VARCHAR(5), IN sHistoricContns VARCHAR(5),
  IN sChartFTPServerName VARCHAR(255), IN sChartFTPBasePath VARCHAR(255), IN sChartFTPUserName VARCHAR(50), IN sChartFTPPort VARCHAR(7),
  IN sChartFTPPwd VARCHAR(200), IN sChartDataConfig TEXT)
BEGIN
  DECLARE i INT DEFAULT 1;
  DECLARE nRows INT DEFAULT ExtractValue(sChartDataConfig, 'count(/ChartConfigTemplate/ChartData)');
  DECLARE sRow VARCHAR(60);
  UPDATE tbl_ChartTemplate t SET t.sDataDnlMode = sDataDnlMode, t.sAllowManDataDwnld = sAllowManDataDwnld,
         t.sChngDataDwnldMode = sChngDataDwnldMode, t.sChartURL = sChartURL, t.sIntraContns = sIntraContns,
         t.sHistoricContns = sHistoricContns, t.sChartFTPServerName = sChartFTPServerName, t.sChartFTPBasePath = sChartFTPBasePath,
         t.sChartFTPUserName = sChartFTPUserName, t.sChartFTPPort = sChartFTPPort,
         t.sChartFTPPwd = CASE WHEN sChartFTPPwd = '' THEN t.sChartFTPPwd ELSE sChartFTPPwd END
   WHERE t.sTemplateId = sTemplateId;
  DELETE FROM tbl_ChartDataConfig WHERE tbl_ChartDataConfig.sTemplateId = sTemplateId;
  WHILE i <= nRows DO
    SET sRow = CONCAT('/ChartConfigTemplate/ChartData[', i, ']/');
    INSERT INTO tbl_ChartDataConfig (sTemplateId, nMapSegID, sExchSeg, sDataType, sTradingDays, sCompressMode, sTickDataDays)
    VALUES (sTemplateId, ExtractValue(sChartDataConfig, CONCAT(sRow, 'MSI')), ExtractValue(sChartDataConfig, CONCAT(sRow, 'ES')),
            ExtractValue(sChartDataConfig, CONCAT(sRow, 'DT')), ExtractValue(sChartDataConfig, CONCAT(sRow, 'TD')),
            ExtractValue(sChartDataConfig, CONCAT(sRow, 'CM')), ExtractValue(sChartDataConfig, CONCAT(sRow, 'TDD')));
    SET i = i + 1;
  END WHILE;
  SELECT '0' AS sErrorCode;
END //

CREATE PROCEDURE stp_GetUserTemplateDetails(IN sUserId VARCHAR(50))
BEGIN
  SELECT u.sTemplateId FROM tbl_UserChartTemplate u WHERE u.sUserId = sUserId;
END //

-- the template's header repeated on each of its data configuration rows
CREATE PROCEDURE stp_GetDefaultChartDetails(IN sTemplateId VARCHAR(50))
BEGIN
  SELECT t.sDataDnlMode, t.sAllowManDataDwnld, t.sChngDataDwnldMode, t.sChartURL, t.sIntraContns, t.sHistoricContns,
         t.sChartFTPServerName, t.sChartFTPBasePath, t.sChartFTPUserName, t.sChartFTPPort, t.sChartFTPPwd,
         c.sDataType, c.nMapSegID, c.sTradingDays, c.sTickDataDays, c.sCompressMode
    FROM tbl_ChartTemplate t LEFT JOIN tbl_ChartDataConfig c ON c.sTemplateId = t.sTemplateId
   WHERE t.sTemplateId = sTemplateId ORDER BY c.nId;
END //

CREATE PROCEDURE stp_GetDataDownloadMode(IN sDownloadMode VARCHAR(30))
BEGIN
  SELECT m.nDataModeId FROM tbl_DataDownloadMode m WHERE m.sDownloadMode = sDownloadMode;
END //

CREATE PROCEDURE stp_GetChartDataType(IN sDataType VARCHAR(20))
BEGIN
  SELECT d.nDataTypeId FROM tbl_ChartDataType d WHERE d.sDataType = sDataType;
END //

CREATE PROCEDURE stp_GetCompressionMode(IN sCompressMode VARCHAR(20))
BEGIN
  SELECT c.sMins FROM tbl_CompressionMode c WHERE c.sCompressMode = sCompressMode;
END //
DELIMITER ;
