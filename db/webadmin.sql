-- WEBADMIN database of the token-authentication site (MariaDB)
DROP DATABASE IF EXISTS webadmin;
CREATE DATABASE webadmin CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'backend'@'localhost' IDENTIFIED BY 'backend';
CREATE USER IF NOT EXISTS 'backend'@'127.0.0.1' IDENTIFIED BY 'backend';
GRANT ALL ON webadmin.* TO 'backend'@'localhost';
GRANT ALL ON webadmin.* TO 'backend'@'127.0.0.1';
GRANT SELECT ON mysql.proc TO 'backend'@'localhost';
GRANT SELECT ON mysql.proc TO 'backend'@'127.0.0.1';
USE webadmin;

-- ---------------------------------------------------------------- start
CREATE TABLE tbl_ApplicationParamsAuth (sParamName VARCHAR(100) PRIMARY KEY, sParamValue VARCHAR(500) NOT NULL);
INSERT INTO tbl_ApplicationParamsAuth VALUES
 ('ATOM_SERVICE_URL', 'http://127.0.0.1:8092/2tms/TMSSoapService'),
 ('FAILED_LOGIN_ATTEMPTS', '3'),
 ('SOAP_VERSION_NO', '1.1'),
 ('TIMEINTERVAL_OTP_CHECK_MIN', '5'),
 ('VERISIGN_CERTIFICATE_FILE_PASSWORD', ''),
 ('VERISIGN_CERTIFICATE_FILE_PATH', ''),
 ('VERISIGN_CLIENT_URL', 'http://127.0.0.1:8091/'),
 ('VERISIGN_ISSUER_URL', 'http://127.0.0.1:8091/'),
 ('VERISIGN_MGMT_PREFIX', 'mgmt/soap'),
 ('VERISIGN_VAL_PREFIX', 'val/soap'),
 ('VERISIGN_VERSION_NO', '2.0'),
 ('EBUZZ_QUEUE_PATH', 'localhost\\private$\\ebuzz'),
 ('EBUZZ_API_KEY', 'dQXxnUNyF8CmtrPyJJ7hwQ=='),
 ('ECIPHER_SUBJECT_GENERAL', 'Your E-Cipher code'),
 ('ECIPHER_SUBJECT_NUMERIC', 'Your E-Cipher grid'),
 ('NUMERICGRID_CACHE_EXPIRY', '60'),
 ('NUMERICGRID_AUTOGENERATE_ALLOWED', 'ON');

CREATE TABLE tbl_ApplicationParams (nProductId INT NOT NULL, sParamName VARCHAR(100) NOT NULL, sParamValue VARCHAR(500) NOT NULL, PRIMARY KEY (nProductId, sParamName));
INSERT INTO tbl_ApplicationParams VALUES
 (12, 'CONST_SECONDLEVEL_AUTH_STATUS', 'ON'),
 (12, 'CONST_MAX_ALLOWEDQUESTION', '3'),
 (12, 'CONST_MAX_ALLOWEDQUESTIONFORCHALLENGE', '2');

CREATE TABLE tbl_MsgMasterAuth (sMsgCode VARCHAR(10) PRIMARY KEY, sMessage VARCHAR(200) NOT NULL);
INSERT INTO tbl_MsgMasterAuth VALUES
 ('A1', 'Vendor not found'),
 ('A2', 'Token is locked'),
 ('A3', 'Authenticated successfully'),
 ('A4', 'Token not set for the user'),
 ('A5', 'Error while processing the request'),
 ('A6', 'User not found'),
 ('A7', 'Invalid OTP'),
 ('A8', 'Authentication server not reachable'),
 ('A9', 'Mobile number not registered'),
 ('A10', 'E-mail id not registered'),
 ('A11', 'Mobile number and e-mail id not registered'),
 ('A12', 'E-Cipher generation failed'),
 ('A13', 'E-Cipher sent'),
 ('A14', 'PTN changed successfully'),
 ('A15', 'Not used'),
 ('A16', 'Regeneration limit reached');

CREATE TABLE tbl_ECipherRules (nRuleId INT PRIMARY KEY, sRulesXML TEXT NOT NULL);
INSERT INTO tbl_ECipherRules VALUES (1,
 '<ECIPHERRULES><CLEN>6</CLEN><CTYPE>1</CTYPE><CGENFLAG>1</CGENFLAG><CATTEMPTS>3</CATTEMPTS><CFAILED>0</CFAILED><CVALIDITY>2</CVALIDITY><CTIME>00:10</CTIME><CDAYS>1</CDAYS><CAUTOGENDAYS>7</CAUTOGENDAYS><CMODE>S</CMODE><CMODE>E</CMODE><CEXSPCLC>amp</CEXSPCLC><CCPR>1</CCPR><CCP>60</CCP><CCPT>1</CCPT><CRATTEMPTS>3</CRATTEMPTS></ECIPHERRULES>');

DELIMITER //
CREATE PROCEDURE stp_GetApplicationParamsAuth()
BEGIN
  SELECT p.sParamName, p.sParamValue FROM tbl_ApplicationParamsAuth p;
END //

CREATE PROCEDURE stp_GetApplicationParams(IN nProductId INT)
BEGIN
  SELECT p.sParamName, p.sParamValue FROM tbl_ApplicationParams p WHERE p.nProductId = nProductId;
END //

CREATE PROCEDURE stp_GetMsgMasterAuth()
BEGIN
  SELECT m.sMsgCode, m.sMessage FROM tbl_MsgMasterAuth m;
END //

CREATE PROCEDURE stp_GetECipherRULES()
BEGIN
  SELECT r.sRulesXML FROM tbl_ECipherRules r WHERE r.nRuleId = 1;
END //
DELIMITER ;
