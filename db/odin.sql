-- ODIN (OM) database of the charts site's RMS requests: dealers and the manager version
DROP DATABASE IF EXISTS odin;
CREATE DATABASE odin CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'backend'@'localhost' IDENTIFIED BY 'backend';
CREATE USER IF NOT EXISTS 'backend'@'127.0.0.1' IDENTIFIED BY 'backend';
GRANT ALL ON odin.* TO 'backend'@'localhost';
GRANT ALL ON odin.* TO 'backend'@'127.0.0.1';
USE odin;

CREATE TABLE tbl_DealerCode (sUserId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL, sDealerCode VARCHAR(6) NOT NULL, sGroupCode VARCHAR(6) NOT NULL,
  PRIMARY KEY (sUserId, sGroupId));
INSERT INTO tbl_DealerCode VALUES ('DEALER1', 'GRP1', 'D00001', 'G00001');

CREATE TABLE tbl_ManagerVersion (nVersionNumber VARCHAR(20) NOT NULL);
INSERT INTO tbl_ManagerVersion VALUES ('10.0.0.5');

DELIMITER //
CREATE PROCEDURE stp_GetDealerCodeDetails(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT d.sDealerCode, d.sGroupCode FROM tbl_DealerCode d WHERE d.sUserId = sUserId AND d.sGroupId = sGroupId;
END //
DELIMITER ;
