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
 (12, 'CONST_MAX_ALLOWEDQUESTIONFORCHALLENGE', '2'),
 (25, 'CHART_Service_EXCEPTION_STACKTRACE_STATUS', 'TRUE'),
 (25, 'CHART_Service_DBLOGGING', 'TRUE'),
 (25, 'CHART_Service_COMPRESSIONLEVEL', '');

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

-- ---------------------------------------------------------------- users, tokens and second factor
CREATE TABLE tbl_Vendor (nVendorId INT PRIMARY KEY, sVendorName VARCHAR(20) NOT NULL, nServerState INT NOT NULL);
INSERT INTO tbl_Vendor VALUES (1, 'VERISIGN', 1), (2, 'ATOM', 1), (3, 'PTN', 1), (4, 'CIPHER', 1);

CREATE TABLE tbl_WAUser (
  nWAUserId INT PRIMARY KEY,
  sLoginUserId VARCHAR(50) NOT NULL,
  sLoginGroupId VARCHAR(50) NOT NULL,
  sPassword VARCHAR(200) NOT NULL DEFAULT '',
  sPTN VARCHAR(200) NOT NULL DEFAULT '',
  sPAN VARCHAR(20) NOT NULL DEFAULT '',
  sMobileNo VARBINARY(200) NULL,
  sEmail VARBINARY(200) NULL,
  sDOB VARCHAR(10) NOT NULL DEFAULT '',
  sSelectedQuestions VARCHAR(200) NULL,
  sUserQuestionAnswers VARCHAR(2000) NULL,
  nRegenCipherCount INT NOT NULL DEFAULT 0,
  UNIQUE KEY (sLoginUserId, sLoginGroupId));

CREATE TABLE tbl_UserToken (
  nWAUserId INT PRIMARY KEY,
  sTokenId VARCHAR(50) NOT NULL DEFAULT '',
  nVendorId INT NOT NULL,
  nTokenState INT NOT NULL DEFAULT 1,
  nLoginLevelStatus INT NOT NULL DEFAULT 1,
  nTransLevelStatus INT NOT NULL DEFAULT 0,
  nLoginAttempts INT NOT NULL DEFAULT 0,
  nAuthStatus INT NOT NULL DEFAULT 15);

-- second factor per product (1, 2, 4, 8) for e-cipher users
CREATE TABLE tbl_UserProduct2FA (nWAUserId INT NOT NULL, nProductId INT NOT NULL, nEnable INT NOT NULL, PRIMARY KEY (nWAUserId, nProductId));

-- PTN type of all users: 1 PTN, 2 mobile, 3 DOB, 4 PAN, 5 mobile|DOB, 6 mobile|PAN, 7 DOB|PAN, 8 any, 9 security answers
CREATE TABLE tbl_PTNType (nPTNTypeId INT PRIMARY KEY, sPTNType VARCHAR(50) NOT NULL, nSelected INT NOT NULL DEFAULT 0);
INSERT INTO tbl_PTNType VALUES (1, 'PTN', 1), (2, 'Mobile', 0), (3, 'DOB', 0), (4, 'PAN', 0), (5, 'Mobile or DOB', 0),
 (6, 'Mobile or PAN', 0), (7, 'DOB or PAN', 0), (8, 'Mobile, DOB or PAN', 0), (9, 'Security questions', 0);

CREATE TABLE tbl_TwoFAQuestion (nQuestionId INT PRIMARY KEY, sQuestion VARCHAR(200) NOT NULL);
INSERT INTO tbl_TwoFAQuestion VALUES (1, 'Your favourite colour?'), (2, 'Name of your first pet?'), (3, 'City you were born in?'), (4, 'Your first school?');

-- seed users: PTN "1234", mobile 9876543210, DOB 15-08-1990, PAN ABCDE1234F; QAUSER answered questions 1, 2 and 3
INSERT INTO tbl_WAUser (nWAUserId, sLoginUserId, sLoginGroupId, sPTN, sPAN, sMobileNo, sEmail, sDOB, sSelectedQuestions, sUserQuestionAnswers) VALUES
 (1001, 'PTNUSER', 'GRP1', 'GHK4xpACpNw=', 'ABCDE1234F', x'1f8b0800000000000203b3b430373335313632340000b5b0dd830a000000', x'1f8b08000000000002032b28c92b2d4e2d7248ad48cc2dc849d54bcecf05007b3a11df13000000', '15-08-1990', NULL, NULL),
 (1002, 'QAUSER', 'GRP1', 'GHK4xpACpNw=', 'ABCDE1234F', NULL, NULL, '', '1,2,3', '7vQiD6mI2bVRUTLr+bEYccXJdsXqgdLw3CU2ZtZMK18='),
 (1003, 'NOQAUSER', 'GRP1', 'GHK4xpACpNw=', '', NULL, NULL, '', NULL, NULL);
-- token users: VIPUSER holds VIP token VSTK0000001, ATOMUSER holds ATOM token ATOM0000001 (stubs/TokenServers/tokens.txt)
INSERT INTO tbl_WAUser (nWAUserId, sLoginUserId, sLoginGroupId) VALUES (1004, 'VIPUSER', 'GRP1'), (1005, 'ATOMUSER', 'GRP1'), (1006, 'VIPUSER2', 'GRP1');
INSERT INTO tbl_UserToken (nWAUserId, sTokenId, nVendorId) VALUES (1001, '', 3), (1002, '', 3), (1003, '', 3),
 (1004, 'VSTK0000001', 1), (1005, 'ATOM0000001', 2), (1006, 'VSTK0000002', 1);

DELIMITER //
CREATE PROCEDURE stp_GetUserTokenDetails(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN cFlag CHAR(1))
BEGIN
  DECLARE nUserId INT;
  DECLARE nVendor INT;
  SELECT u.nWAUserId, t.nVendorId INTO nUserId, nVendor FROM tbl_WAUser u JOIN tbl_UserToken t ON t.nWAUserId = u.nWAUserId
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
  SELECT t.sTokenId, v.sVendorName, t.nTokenState, v.nServerState, t.nLoginLevelStatus, t.nTransLevelStatus,
         t.nVendorId, t.nLoginAttempts, t.nAuthStatus, t.nWAUserId
    FROM tbl_UserToken t JOIN tbl_Vendor v ON v.nVendorId = t.nVendorId WHERE t.nWAUserId = nUserId;
  IF nVendor = 4 THEN
    SELECT p.nProductId, p.nEnable FROM tbl_UserProduct2FA p WHERE p.nWAUserId = nUserId ORDER BY p.nProductId;
  ELSE
    SELECT q.nQuestionId, q.sQuestion FROM tbl_TwoFAQuestion q JOIN tbl_WAUser u ON u.nWAUserId = nUserId
     WHERE FIND_IN_SET(q.nQuestionId, u.sSelectedQuestions) > 0 ORDER BY q.nQuestionId;
  END IF;
  SELECT CASE WHEN u.sUserQuestionAnswers IS NULL THEN 0 ELSE 1 END AS isQuestionSet FROM tbl_WAUser u WHERE u.nWAUserId = nUserId;
END //

CREATE PROCEDURE stp_UpdateUserTokenDetails(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN sTokenId VARCHAR(50),
  IN nVendorId INT, IN nAuthStatus INT, IN nLoginAttempts INT, IN nTokenState INT, IN nLoginLevelStatus INT, IN nTransLevelStatus INT, IN cFlag CHAR(1))
BEGIN
  UPDATE tbl_UserToken t JOIN tbl_WAUser u ON u.nWAUserId = t.nWAUserId
     SET t.nLoginAttempts = nLoginAttempts, t.nTokenState = nTokenState
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
END //

CREATE PROCEDURE stp_GetUserPTNType()
BEGIN
  SELECT p.nPTNTypeId, p.sPTNType FROM tbl_PTNType p ORDER BY p.nPTNTypeId;
  SELECT p.nPTNTypeId, p.sPTNType FROM tbl_PTNType p WHERE p.nSelected = 1;
END //

CREATE PROCEDURE stp_WAGetUserDetailsFor2FA(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT u.sPassword, u.sPTN, u.sPAN, u.sMobileNo, u.sDOB FROM tbl_WAUser u WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
  SELECT COALESCE(u.sUserQuestionAnswers, '') AS sUserQuestionAnswers FROM tbl_WAUser u WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
END //

CREATE PROCEDURE stp_WAChangePtnAndUpdateStatus(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN sOldPTN VARCHAR(200), IN sNewPTN VARCHAR(200))
BEGIN
  DECLARE nResult INT DEFAULT 0;
  DECLARE sStoredPTN VARCHAR(200);
  SELECT u.sPTN INTO sStoredPTN FROM tbl_WAUser u WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
  IF sStoredPTN IS NULL THEN
    SET nResult = 0;
  ELSEIF sStoredPTN <> sOldPTN THEN
    SET nResult = 2;
  ELSE
    UPDATE tbl_WAUser u SET u.sPTN = sNewPTN WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
    UPDATE tbl_UserToken t JOIN tbl_WAUser u ON u.nWAUserId = t.nWAUserId SET t.nTokenState = 1, t.nLoginAttempts = 0
     WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
    SET nResult = 1;
  END IF;
  SELECT nResult;
END //

CREATE PROCEDURE stp_GetTwoFAQuestions()
BEGIN
  SELECT q.nQuestionId, q.sQuestion FROM tbl_TwoFAQuestion q ORDER BY q.nQuestionId;
END //

CREATE PROCEDURE stp_WASaveUserTwoFAQuestion(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN sSelectedQuestions VARCHAR(200), IN sAnswers VARCHAR(2000))
BEGIN
  DECLARE nNewUser INT DEFAULT 0;
  SELECT CASE WHEN u.sUserQuestionAnswers IS NULL THEN 1 ELSE 0 END INTO nNewUser FROM tbl_WAUser u
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
  UPDATE tbl_WAUser u SET u.sSelectedQuestions = sSelectedQuestions, u.sUserQuestionAnswers = sAnswers
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
  SELECT nNewUser AS newUser;
  SELECT u.nWAUserId, u.sSelectedQuestions FROM tbl_WAUser u WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
END //

CREATE PROCEDURE stp_ResetUserTwoFAQuestions(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  UPDATE tbl_WAUser u SET u.sSelectedQuestions = NULL, u.sUserQuestionAnswers = NULL
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
END //

CREATE PROCEDURE stp_WAResetCipherRegenerateAttempts(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  UPDATE tbl_WAUser u SET u.nRegenCipherCount = 0 WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
END //
DELIMITER ;

-- ---------------------------------------------------------------- e-cipher codes and grids
-- nAutoGenerateFlag 1: the cipher in use; 2: the next period's grid, made ahead by the auto-generation
CREATE TABLE tbl_UserCipher (
  nWAUserId INT NOT NULL,
  nAutoGenerateFlag INT NOT NULL,
  sCipherCode VARCHAR(200) NOT NULL,
  sChallenge VARCHAR(10) NOT NULL DEFAULT '',
  nMode INT NOT NULL,
  dtCreated DATETIME NOT NULL,
  dtValidTill DATETIME NULL,
  PRIMARY KEY (nWAUserId, nAutoGenerateFlag));

CREATE TABLE tbl_CipherLog (nLogId INT AUTO_INCREMENT PRIMARY KEY, nWAUserId INT NOT NULL, nMode INT NOT NULL,
  sEmail VARBINARY(200) NULL, sMobileNo VARBINARY(200) NULL, dtSent DATETIME NOT NULL);

-- e-cipher users: mobile 9123456780, e-mail cipher@example.com
INSERT INTO tbl_WAUser (nWAUserId, sLoginUserId, sLoginGroupId, sMobileNo, sEmail) VALUES
 (1010, 'CIPHERUSER', 'GRP1', x'1f8b0800000000000203b334343236313533b7300000a8544d230a000000', x'1f8b08000000000002034bce2cc8482d7248ad48cc2dc849d54bcecf0500ff531c1512000000'),
 (1011, 'GRIDUSER', 'GRP1', x'1f8b0800000000000203b334343236313533b7300000a8544d230a000000', x'1f8b08000000000002034bce2cc8482d7248ad48cc2dc849d54bcecf0500ff531c1512000000'),
 (1012, 'NOCONTACT', 'GRP1', NULL, NULL);
INSERT INTO tbl_UserToken (nWAUserId, sTokenId, nVendorId, nLoginLevelStatus) VALUES (1010, 'ECIPHER', 4, 0), (1011, 'ECIPHER', 4, 0), (1012, 'ECIPHER', 4, 0);
INSERT INTO tbl_UserProduct2FA VALUES (1010, 1, 1), (1010, 2, 0), (1010, 4, 1), (1010, 8, 0);

DELIMITER //
CREATE PROCEDURE stp_GetGroupId(IN sUserId VARCHAR(50))
BEGIN
  SELECT u.sLoginGroupId FROM tbl_WAUser u WHERE u.sLoginUserId = sUserId LIMIT 1;
END //

CREATE PROCEDURE stp_WAGetUserDetailsForCipher(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT t.nVendorId, u.sMobileNo, u.sEmail, u.nWAUserId, t.nTokenState, u.nRegenCipherCount
    FROM tbl_WAUser u JOIN tbl_UserToken t ON t.nWAUserId = u.nWAUserId
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
END //

-- the time the valid cipher of the user was made, or no row when there is none
CREATE PROCEDURE stp_WAVerifyECipher(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN nMode INT)
BEGIN
  SELECT DATE_FORMAT(c.dtCreated, '%Y-%m-%d %H:%i:%s') FROM tbl_UserCipher c JOIN tbl_WAUser u ON u.nWAUserId = c.nWAUserId
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId AND c.nAutoGenerateFlag = 1 AND c.nMode = nMode
     AND c.dtValidTill > NOW();
END //

CREATE PROCEDURE stp_InsertCipherDetails(IN sUniqueId VARCHAR(20), IN sCipherCode VARCHAR(200), IN nMode INT, IN nTime INT,
  IN sChallenge VARCHAR(10), IN nAutoGenerateFlag INT, IN nNoOfDays INT)
BEGIN
  REPLACE INTO tbl_UserCipher (nWAUserId, nAutoGenerateFlag, sCipherCode, sChallenge, nMode, dtCreated, dtValidTill)
  VALUES (sUniqueId, nAutoGenerateFlag, sCipherCode, sChallenge, nMode, NOW(),
          CASE WHEN nTime > 0 THEN NOW() + INTERVAL nTime SECOND ELSE NULL END);
END //

CREATE PROCEDURE stp_LogCipherDetails(IN sUniqueId VARCHAR(20), IN nMode INT, IN sEmail VARBINARY(200), IN sMobileNo VARBINARY(200))
BEGIN
  INSERT INTO tbl_CipherLog (nWAUserId, nMode, sEmail, sMobileNo, dtSent) VALUES (sUniqueId, nMode, sEmail, sMobileNo, NOW());
END //

CREATE PROCEDURE stp_UpdateCipherChallenge(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN sChallenge VARCHAR(10))
BEGIN
  UPDATE tbl_UserCipher c JOIN tbl_WAUser u ON u.nWAUserId = c.nWAUserId SET c.sChallenge = sChallenge
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId AND c.nAutoGenerateFlag = 1;
END //

-- the cipher in use, while it is valid (a one-time or session cipher has no end)
CREATE PROCEDURE stp_WAGetUserCipherDetails(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT c.sCipherCode, c.sChallenge FROM tbl_UserCipher c JOIN tbl_WAUser u ON u.nWAUserId = c.nWAUserId
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId AND c.nAutoGenerateFlag = 1
     AND (c.dtValidTill IS NULL OR c.dtValidTill > NOW());
END //

CREATE PROCEDURE stp_GetUserAutoGeneratedGrid(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT c.sCipherCode FROM tbl_UserCipher c JOIN tbl_WAUser u ON u.nWAUserId = c.nWAUserId
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId AND c.nAutoGenerateFlag = 2;
END //

-- '1': a new grid is to be made; '0': the auto-generated grid becomes the one in use
CREATE PROCEDURE stp_UpdateCipherGridStatus(IN sUniqueId VARCHAR(20))
BEGIN
  IF EXISTS (SELECT 1 FROM tbl_UserCipher c WHERE c.nWAUserId = sUniqueId AND c.nAutoGenerateFlag = 2) THEN
    DELETE FROM tbl_UserCipher WHERE nWAUserId = sUniqueId AND nAutoGenerateFlag = 1;
    UPDATE tbl_UserCipher c SET c.nAutoGenerateFlag = 1 WHERE c.nWAUserId = sUniqueId AND c.nAutoGenerateFlag = 2;
    SELECT '0' AS sStatus;
  ELSE
    SELECT '1' AS sStatus;
  END IF;
END //

CREATE PROCEDURE stp_UpdateCipherAttempts(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  UPDATE tbl_UserToken t JOIN tbl_WAUser u ON u.nWAUserId = t.nWAUserId SET t.nLoginAttempts = 0
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
END //

CREATE PROCEDURE stp_WAUpdateCipherRegenerateAttempts(IN nWAUserId INT)
BEGIN
  UPDATE tbl_WAUser u SET u.nRegenCipherCount = u.nRegenCipherCount + 1 WHERE u.nWAUserId = nWAUserId;
END //

-- e-cipher users whose next grid is due within lSec seconds and not yet made
CREATE PROCEDURE stp_WAAutoGenerateCipherGrid(IN lSec BIGINT)
BEGIN
  SELECT u.nWAUserId AS sUniqueId,
         COALESCE(u.sEmail, x'1f8b080000000000020303000000000000000000') AS sEmail,
         COALESCE(u.sMobileNo, x'1f8b080000000000020303000000000000000000') AS sMobileNo,
         u.sLoginUserId, u.sLoginGroupId
    FROM tbl_WAUser u JOIN tbl_UserToken t ON t.nWAUserId = u.nWAUserId
    JOIN tbl_UserCipher c ON c.nWAUserId = u.nWAUserId AND c.nAutoGenerateFlag = 1
   WHERE t.nVendorId = 4 AND t.nTokenState = 1 AND c.dtValidTill <= NOW() + INTERVAL lSec SECOND
     AND NOT EXISTS (SELECT 1 FROM tbl_UserCipher n WHERE n.nWAUserId = u.nWAUserId AND n.nAutoGenerateFlag = 2);
END //

-- the users listed in <NewDataSet><Table1><nWAUserId>..</nWAUserId></Table1>..</NewDataSet>, in that order
CREATE PROCEDURE stp_GetSelectedUserDetails(IN sUserIdXML TEXT)
BEGIN
  DECLARE sIds TEXT DEFAULT REPLACE(ExtractValue(sUserIdXML, '//nWAUserId'), ' ', ',');
  SELECT u.sMobileNo, u.sEmail, u.nWAUserId, u.sLoginUserId, u.sLoginGroupId FROM tbl_WAUser u
   WHERE FIND_IN_SET(u.nWAUserId, sIds) > 0 ORDER BY FIND_IN_SET(u.nWAUserId, sIds);
END //
DELIMITER ;

-- ---------------------------------------------------------------- chart server audit log
CREATE TABLE tbl_ChartServerLog (nLogId INT AUTO_INCREMENT PRIMARY KEY, dtRequest DATETIME NOT NULL, sIPAddress VARCHAR(50) NULL,
  sProductType VARCHAR(20) NULL, sTypeOfChart VARCHAR(30) NULL, sCompressLevel VARCHAR(10) NULL, nCompressDataLength INT NULL,
  sChartType VARCHAR(20) NULL, sMarketSegment VARCHAR(10) NULL, sToken VARCHAR(20) NULL, sLastUpdateTime VARCHAR(20) NULL,
  sDays VARCHAR(10) NULL, sRecords VARCHAR(10) NULL, sBarInterval VARCHAR(10) NULL, sSymbol VARCHAR(30) NULL, sContinuous VARCHAR(5) NULL);

DELIMITER //
CREATE PROCEDURE stp_InsertChartSeverLog(IN sIPAddress VARCHAR(50), IN sProductType VARCHAR(20), IN sTypeOfChart VARCHAR(30),
  IN sCompressLevel VARCHAR(10), IN nCompressDataLength INT, IN sChartType VARCHAR(20), IN sMarketSegment VARCHAR(10), IN sToken VARCHAR(20),
  IN sLastUpdateTime VARCHAR(20), IN sDays VARCHAR(10), IN sRecords VARCHAR(10), IN sBarInterval VARCHAR(10), IN sSymbol VARCHAR(30), IN sContinuous VARCHAR(5))
BEGIN
  INSERT INTO tbl_ChartServerLog (dtRequest, sIPAddress, sProductType, sTypeOfChart, sCompressLevel, nCompressDataLength, sChartType,
    sMarketSegment, sToken, sLastUpdateTime, sDays, sRecords, sBarInterval, sSymbol, sContinuous)
  VALUES (NOW(), sIPAddress, sProductType, sTypeOfChart, sCompressLevel, nCompressDataLength, sChartType,
    sMarketSegment, sToken, sLastUpdateTime, sDays, sRecords, sBarInterval, sSymbol, sContinuous);
END //
DELIMITER ;

-- ---------------------------------------------------------------- trading library
-- product 1: the trading product; its settings point at this machine (queues on RabbitMQ, services on 127.0.0.1)
INSERT INTO tbl_ApplicationParams VALUES
 (1, 'EXCEPTION_STACKTRACE_STATUS', 'TRUE'),
 (1, 'TRADING_ACTIVE_STATUS', 'ON'),
 (1, 'SINGLEINTERFACE_ACTIVE_STATUS', 'OFF'),
 (1, 'WEBADMINREAD_CONN_STRING', 'Server=127.0.0.1;Database=webadmin;User ID=backend;Password=backend'),
 (1, 'OCPROFILEDB_CONN_STRING', 'Server=127.0.0.1;Database=ocprofile;User ID=backend;Password=backend'),
 (1, 'OCRESTCALL_TIMEOUTVALUE', '5000'),
 (1, 'LOGIN_SLEEP_INTERVAL', '1000'),
 (1, 'LOGIN_DBPOLL_COUNT', '10'),
 (1, 'MSMQ_COMPRESSION_ENABLED', 'OFF'),
 (1, 'OC_MSMQ_PATH', 'localhost\\private$\\octrans'),
 (1, 'CACHE_SERVICE_URL', 'http://127.0.0.1:8093/'),
 (1, 'LLFC_API_URL', 'http://127.0.0.1:8094/'),
 (1, 'MANAGER_VERSION_INTEGRATED_10X_LIST', '10.0.0.5'),
 (1, 'MANAGER_VERSION_10X_LIST', '10.0.0.5'),
 (1, 'MANAGER_VERSION_10XPLUSCRP_LIST', '10.0.0.5'),
 (1, 'FINALYTICS_API_KEY', 'FinKey01'),
 (1, 'CONST_MAX_BULKORDERALLWOEDINGRID', '50'),
 (1, 'RMS_MESSAGE_CODE', '30180'),
 (1, 'RMS_DBPOLL_COUNT', '10'),
 (1, 'ADDENDUM_NOTICE_BUTTONS_TEXT', 'Accept|Reject'),
 (1, 'NESPER_ALERT_MSMQ_PATH', 'localhost\\private$\\nesperalerts'),
 (1, 'APP_MPIN_MAX_INVALID_ATTEMPT', '3'),
 (1, 'APP_MPIN_LAST_CHECK_COUNT', '3');

CREATE TABLE tbl_MsgMaster (sMsgCode VARCHAR(20) PRIMARY KEY, sMessage VARCHAR(300) NOT NULL);
INSERT INTO tbl_MsgMaster VALUES
 ('11004', 'Data not validated'),
 ('11006', 'Error while validating data'),
 ('NNSL220', 'Margin plus is not allowed for this scrip'),
 ('NNSL62', 'Price should be in multiples of the price tick'),
 ('NNSL63', 'Trigger price should be in multiples of the price tick'),
 ('OE1', 'Exchange segment not allowed'),
 ('OE2', 'Product type not allowed'),
 ('OE3', 'Validity not allowed'),
 ('OE4', 'Scrip not found'),
 ('OE5', 'Only DAY validity is allowed for AMO orders'),
 ('OE6', 'Invalid order type'),
 ('OE7', 'Invalid order request type'),
 ('OE8', 'Invalid order side'),
 ('OE9', 'Order time is required'),
 ('OE10', 'Gateway order number is required'),
 ('OE11', 'Invalid gateway order number'),
 ('OE12', 'Exchange order number is required'),
 ('OE13', 'Invalid client order number'),
 ('OE14', 'Price is required'),
 ('OE15', 'Invalid price'),
 ('OE16', 'Invalid quantity'),
 ('OE17', 'Invalid disclosed quantity'),
 ('OE18', 'Disclosed quantity cannot exceed quantity'),
 ('OE19', 'Disclosed quantity should be at least 10% of quantity'),
 ('OE20', 'Market stop loss orders are not allowed for margin plus'),
 ('OE21', 'Trigger price should not be less than price for a buy order'),
 ('OE22', 'Trigger price should not be greater than price for a sell order'),
 ('OE23', 'Trigger price should not be greater than price'),
 ('OE24', 'Trigger price should not be less than price'),
 ('OE25', 'Trigger price cannot be zero'),
 ('OE26', 'Trigger price is required for a stop loss order'),
 ('OE27', 'IOC validity is not allowed for a stop loss order'),
 ('OE28', 'Invalid order type for the instrument'),
 ('OE29', 'Order validation failed'),
 ('OE30', 'Only DAY validity is allowed for BSE derivatives'),
 ('OE31', 'Disclosed quantity is not allowed with IOC validity'),
 ('OE32', 'Days should be between 1 and 7'),
 ('OE33', 'Order rejected by the exchange rules'),
 ('OE35', 'Exchange not supported'),
 ('OE36', 'Order submitted'),
 ('OE37', 'Disclosed quantity should be at least 25% of quantity'),
 ('OE38', 'Price can have at most two decimals'),
 ('OE39', 'Price should be in multiples of the price tick'),
 ('OE40', 'Price should be in multiples of the price tick'),
 ('OE41', 'Quantity should be in multiples of the market lot'),
 ('OE42', 'Disclosed quantity should be in multiples of the market lot'),
 ('OE43', 'Disclosed quantity is not allowed'),
 ('OE45', 'Protection percentage should be between 0 and 99.99'),
 ('OE46', 'Invalid trigger price'),
 ('OE48', 'Disclosed quantity cannot exceed quantity'),
 ('OE49', 'Scrip found'),
 ('OE50', 'Invalid quantity'),
 ('OE51', 'Symbol is required'),
 ('OE52', 'Exchange is required'),
 ('OE53', 'Instrument is required'),
 ('OE54', 'Series is required'),
 ('OE55', 'Order side is required'),
 ('OE56', 'Expiry date is not allowed for the instrument'),
 ('OE57', 'Strike price is not allowed for the instrument'),
 ('OE58', 'Option type is not allowed for the instrument'),
 ('OE59', 'Token is required'),
 ('OE60', 'Series is not allowed for the instrument'),
 ('OE61', 'Invalid exchange for the instrument'),
 ('OE62', 'Order type is required'),
 ('OE63', 'Quantity should have 1 to 8 digits'),
 ('OE67', 'Quantity should be in multiples of '),
 ('OE68', 'Invalid market lot'),
 ('OE69', 'Disclosed quantity should have 1 to 8 digits'),
 ('OE70', 'Invalid trigger price'),
 ('OE71', 'Trigger price can have at most two decimals'),
 ('OE72', 'Trigger price should be in multiples of the price tick'),
 ('OE73', 'Days are not allowed for the validity'),
 ('OE74', 'Invalid quantity for the instrument'),
 ('OE75', 'Days are not allowed for the validity'),
 ('OE76', 'Trigger price should be in multiples of the price tick'),
 ('OE77', 'Quantity should have 1 to 8 digits'),
 ('OE78', 'Invalid disclosed quantity'),
 ('OE79', 'Disclosed quantity should have 1 to 8 digits'),
 ('OE80', 'Disclosed quantity cannot exceed quantity'),
 ('OE81', 'Disclosed quantity is not allowed with IOC validity'),
 ('OE82', 'MTF orders are not allowed in AMO'),
 ('OE83', 'PTST orders are not allowed in AMO'),
 ('OE84', 'Margin plus orders are not allowed in AMO'),
 ('OE85', 'Quantity cannot have decimals'),
 ('OE86', 'Disclosed quantity cannot have decimals'),
 ('OE87', 'Order could not be validated'),
 ('OE88', 'Order could not be submitted'),
 ('OE91', 'Disclosed quantity should be at least 10% of quantity'),
 ('OE93', 'Only IOC validity is allowed'),
 ('OE94', 'Stop loss orders are not allowed'),
 ('OE95', 'Only EOS validity is allowed'),
 ('OE96', 'Buy orders are not allowed'),
 ('OE97', 'Disclosed quantity is below the minimum'),
 ('OE98', 'Fill or kill validity is not allowed'),
 ('OE99', 'Disclosed quantity should equal quantity'),
 ('OE100', 'Margin plus orders are not allowed in pre-open'),
 ('OE101', 'Delivery sell is not allowed for non-POA clients'),
 ('OE102', 'Only EOSESS validity is allowed for BSE equities'),
 ('WA3', 'Data not found'),
 ('WA310', 'Record already exists'),
 ('WA5', 'Request failed'),
 ('1', 'Login failed'),
 ('2', 'Invalid user id or password'),
 ('5', 'Accept the terms and conditions to log in');

CREATE TABLE tbl_DynamicProductType (sDefaultProductType VARCHAR(30) PRIMARY KEY, sDescription VARCHAR(50) NOT NULL);
INSERT INTO tbl_DynamicProductType VALUES ('MARGIN', 'MARGIN'), ('DELIVERY', 'DELIVERY'), ('INTRADAY', 'INTRADAY'), ('MTF', 'MTF'),
 ('MARGINPLUS', 'MARGIN PLUS'), ('PTST', 'PTST'), ('OFS', 'OFS');
-- the order in which each web admin exchange lists its product types
CREATE TABLE tbl_ExchangeProductType (nExchangeId INT NOT NULL, nSequence INT NOT NULL, sProductType VARCHAR(30) NOT NULL, PRIMARY KEY (nExchangeId, nSequence));
INSERT INTO tbl_ExchangeProductType SELECT e.n, p.n, p.s FROM (SELECT 1 AS n UNION SELECT 2 UNION SELECT 3 UNION SELECT 4 UNION SELECT 5 UNION SELECT 6
  UNION SELECT 7 UNION SELECT 8 UNION SELECT 9 UNION SELECT 10 UNION SELECT 33) e, (SELECT 1 AS n, 'MARGIN' AS s UNION SELECT 2, 'DELIVERY'
  UNION SELECT 3, 'INTRADAY' UNION SELECT 4, 'CARRYFORWARD' UNION SELECT 5, 'MTF' UNION SELECT 6, 'PTST' UNION SELECT 7, 'OFS') p;

-- the databases, queues and order interface of each trading user (UserInfo)
CREATE TABLE tbl_UserInfo (sUserId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL, UserUniqueId VARCHAR(20) NOT NULL,
  OMConString VARCHAR(300) NOT NULL, OFConString VARCHAR(300) NOT NULL, OCProfileDBConString VARCHAR(300) NOT NULL,
  OCTransactionDBConString VARCHAR(300) NOT NULL, OCMsmqpath VARCHAR(200) NOT NULL, OCTransMsmqpath VARCHAR(200) NOT NULL,
  OCSessionRedisURL VARCHAR(200) NOT NULL DEFAULT '', OCType INT NOT NULL DEFAULT 0, ManagerInstanceId VARCHAR(20) NOT NULL DEFAULT '1',
  MultiOC VARCHAR(5) NOT NULL DEFAULT 'N', LoginThroughOdin INT NOT NULL, OdinUser INT NOT NULL, SSOEnabled INT NOT NULL DEFAULT 0,
  PRIMARY KEY (sUserId, sGroupId));
INSERT INTO tbl_UserInfo (sUserId, sGroupId, UserUniqueId, OMConString, OFConString, OCProfileDBConString, OCTransactionDBConString,
  OCMsmqpath, OCTransMsmqpath, LoginThroughOdin, OdinUser) VALUES
 ('TRADER1', 'GRP1', '2001', 'Server=127.0.0.1;Database=odin;User ID=backend;Password=backend',
  'Server=127.0.0.1;Database=feed;User ID=backend;Password=backend', 'Server=127.0.0.1;Database=ocprofile;User ID=backend;Password=backend',
  'Server=127.0.0.1;Database=octrans;User ID=backend;Password=backend', 'localhost\\private$\\oclogin', 'localhost\\private$\\octrans', 1, 1);

DELIMITER //
CREATE PROCEDURE stp_GetMsgMaster()
BEGIN
  SELECT m.sMsgCode, m.sMessage FROM tbl_MsgMaster m;
END //

CREATE PROCEDURE stp_GetDynamicProductTypes()
BEGIN
  SELECT p.sDefaultProductType, p.sDescription FROM tbl_DynamicProductType p;
END //

CREATE PROCEDURE stp_GetProductTypesForExchanges(IN nExchangeId INT)
BEGIN
  SELECT COALESCE(d.sDescription, e.sProductType) AS sProductType FROM tbl_ExchangeProductType e
    LEFT JOIN tbl_DynamicProductType d ON d.sDefaultProductType = e.sProductType WHERE e.nExchangeId = nExchangeId ORDER BY e.nSequence;
END //

CREATE PROCEDURE stp_GetUserInfo(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN sSingleInterface VARCHAR(5))
BEGIN
  SELECT u.UserUniqueId, u.OMConString, u.OFConString, u.OCProfileDBConString, u.OCTransactionDBConString, u.OCMsmqpath,
         u.OCTransMsmqpath, u.OCSessionRedisURL, u.OCType, u.ManagerInstanceId, u.MultiOC, u.LoginThroughOdin, u.OdinUser, u.SSOEnabled
    FROM tbl_UserInfo u WHERE u.sUserId = sUserId AND u.sGroupId = sGroupId;
END //
DELIMITER ;

-- ---------------------------------------------------------------- report column templates (profile 1 orders, 2 trades)
CREATE TABLE tbl_ReportColumn (nColumnProfileId INT NOT NULL, sColumnId VARCHAR(10) NOT NULL, sColumnName VARCHAR(50) NOT NULL,
  sDisplayName VARCHAR(50) NOT NULL, cIsDefault CHAR(1) NOT NULL DEFAULT '1', nColumnWidth INT NOT NULL DEFAULT 80, PRIMARY KEY (nColumnProfileId, sColumnId));
INSERT INTO tbl_ReportColumn (nColumnProfileId, sColumnId, sColumnName, sDisplayName) VALUES
 (1, '1', 'Exchange', 'Exch.'), (1, '43', 'Instrument', 'Instru.'), (1, '31', 'Symbol', 'Symbol'), (1, '32', 'Series', 'Series'),
 (1, '33', 'Expiry Date', 'Exp.Date'), (1, '34', 'Strike Price', 'Str.Price'), (1, '35', 'Option Type', 'Opt.Type'), (1, '11', 'Buy/Sell', 'B/S'),
 (1, '12', 'Quantity', 'Qty.'), (1, '14', 'Price', 'Price'), (1, '15', 'Trigger Price', 'Trg.Price'), (1, '16', 'Validity', 'Validity'),
 (1, '18', 'Exchange Order No', 'Ex.Ord.No.'), (1, '28', 'Gateway Order No', 'Gw.Ord.No.'), (1, '368', 'Product Type', 'Product'),
 (1, '506', 'Pending Quantity', 'Pend.Qty.'), (1, '515', 'Status', 'Status'), (1, '514', 'Error', 'Error'), (1, '508', 'AMO Id', 'AMO Id'),
 (1, '199', 'Calls', 'Calls'),
 (2, '1', 'Exchange', 'Exch.'), (2, '43', 'Instrument', 'Instru.'), (2, '31', 'Symbol', 'Symbol'), (2, '11', 'Buy/Sell', 'B/S'),
 (2, '12', 'Traded Quantity', 'Tr.Qty.'), (2, '14', 'Traded Price', 'Tr.Price'), (2, '905', 'Trade No', 'Tr.No.'), (2, '28', 'Gateway Order No', 'Gw.Ord.No.'),
 (2, '368', 'Product Type', 'Product');

CREATE TABLE tbl_ReportTemplate (nColumnProfileId INT NOT NULL, sUserCode VARCHAR(20) NOT NULL, nTemplateName VARCHAR(50) NOT NULL,
  sAssignedColumnsIDs VARCHAR(500) NOT NULL, sAssignedColumnsNames VARCHAR(1000) NOT NULL, sAssignedProfiles VARCHAR(100) NOT NULL DEFAULT '',
  sSortByColumn VARCHAR(10) NOT NULL DEFAULT '', sColumnFreezeTill VARCHAR(10) NOT NULL DEFAULT '', cIsDefault CHAR(1) NOT NULL DEFAULT '1',
  PRIMARY KEY (nColumnProfileId, sUserCode, nTemplateName));
-- the templates of user code '' are everyone's default
INSERT INTO tbl_ReportTemplate (nColumnProfileId, sUserCode, nTemplateName, sAssignedColumnsIDs, sAssignedColumnsNames) VALUES
 (1, '', 'DEFAULT', '1|43|31|32|33|34|35|11|12|14|15|16|18|28|368|506|515|514|508|199',
  'Exch.|Instru.|Symbol|Series|Exp.Date|Str.Price|Opt.Type|B/S|Qty.|Price|Trg.Price|Validity|Ex.Ord.No.|Gw.Ord.No.|Product|Pend.Qty.|Status|Error|AMO Id|Calls'),
 (2, '', 'DEFAULT', '1|43|31|11|12|14|905|28|368', 'Exch.|Instru.|Symbol|B/S|Tr.Qty.|Tr.Price|Tr.No.|Gw.Ord.No.|Product');

DELIMITER //
-- table 0: the columns of the profile; table 1: the user's template of it (named, else the default one), else everyone's default
CREATE PROCEDURE stp_WAGetReportTemplateDetails(IN nColumnProfileId INT, IN sUserCode VARCHAR(20), IN sTemplateName VARCHAR(50), IN sProfileName VARCHAR(50))
BEGIN
  SELECT c.sColumnId, c.sColumnName, c.sDisplayName, c.cIsDefault, c.nColumnWidth FROM tbl_ReportColumn c
   WHERE c.nColumnProfileId = nColumnProfileId ORDER BY c.sColumnId;
  SELECT t.sAssignedColumnsIDs, t.sAssignedColumnsNames, t.nTemplateName, t.sAssignedProfiles, t.sSortByColumn, t.sColumnFreezeTill, t.cIsDefault
    FROM tbl_ReportTemplate t
   WHERE t.nColumnProfileId = nColumnProfileId AND t.sUserCode IN (sUserCode, '')
     AND (IFNULL(sTemplateName, '') = '' OR t.nTemplateName = sTemplateName)
   ORDER BY t.sUserCode = '', t.cIsDefault DESC LIMIT 1;
END //

CREATE PROCEDURE stp_WAGetReportTemplateDetailsForSL(IN nColumnProfileId INT, IN sUserCode VARCHAR(20), IN sTemplateName VARCHAR(50),
  IN sProfileName VARCHAR(50), IN bCalledFromFinalytics INT)
BEGIN
  CALL stp_WAGetReportTemplateDetails(nColumnProfileId, sUserCode, sTemplateName, sProfileName);
END //

-- gives the user the default columns of the profile
CREATE PROCEDURE stp_orderbookcolumnview(IN nColumnProfileId INT, IN sUserCode VARCHAR(20))
BEGIN
  REPLACE INTO tbl_ReportTemplate (nColumnProfileId, sUserCode, nTemplateName, sAssignedColumnsIDs, sAssignedColumnsNames)
  SELECT t.nColumnProfileId, sUserCode, t.nTemplateName, t.sAssignedColumnsIDs, t.sAssignedColumnsNames FROM tbl_ReportTemplate t
   WHERE t.nColumnProfileId = nColumnProfileId AND t.sUserCode = '';
END //
DELIMITER ;
-- profile 12: good-till-date orders, in the order book's columns
INSERT INTO tbl_ReportColumn SELECT 12, c.sColumnId, c.sColumnName, c.sDisplayName, c.cIsDefault, c.nColumnWidth FROM tbl_ReportColumn c WHERE c.nColumnProfileId = 1;
INSERT INTO tbl_ReportTemplate SELECT 12, t.sUserCode, t.nTemplateName, t.sAssignedColumnsIDs, t.sAssignedColumnsNames, t.sAssignedProfiles, t.sSortByColumn,
  t.sColumnFreezeTill, t.cIsDefault FROM tbl_ReportTemplate t WHERE t.nColumnProfileId = 1;

DELIMITER //
-- the columns of a column profile (0 all profiles)
CREATE PROCEDURE stp_WAGetColumnTemplatesForRedis(IN nType INT, IN nColumnProfileId INT)
BEGIN
  SELECT c.nColumnProfileId, c.sColumnId, c.sColumnName, c.sDisplayName, c.cIsDefault, c.nColumnWidth FROM tbl_ReportColumn c
   WHERE IFNULL(nColumnProfileId, 0) = 0 OR c.nColumnProfileId = nColumnProfileId ORDER BY c.nColumnProfileId, c.sColumnId;
END //
DELIMITER ;

-- ---------------------------------------------------------------- trading users: login, sessions, PTN
-- TRADER1 logs in at the order interface through the gateway (password Trade123, checked there); WEBUSER, LOCKUSER and IDLEUSER
-- log in here (password Web123, stored as GenericMethods.EncryptPassword gives it); every PTN is 1234, stored the same way
INSERT INTO tbl_WAUser (nWAUserId, sLoginUserId, sLoginGroupId, sPassword, sPTN) VALUES
 (2001, 'TRADER1', 'GRP1', '', 'GHK4xpACpNw='), (2002, 'WEBUSER', 'GRP1', 'UtcICVCay3k=', 'GHK4xpACpNw='),
 (2003, 'LOCKUSER', 'GRP1', 'UtcICVCay3k=', 'GHK4xpACpNw='), (2004, 'IDLEUSER', 'GRP1', 'UtcICVCay3k=', 'GHK4xpACpNw=');
-- MPINUSER (password Web123) also logs in with its MPIN 2580: sMPIN as CommonMethods.EncryptTDES gives it with FINALYTICS_API_KEY,
-- sMPINPassword as the login sends it (GenericMethods.EncryptPassword)
CREATE TABLE tbl_UserMPIN (nWAUserId INT PRIMARY KEY, sMPIN VARCHAR(200) NOT NULL, sUDID VARCHAR(200) NOT NULL DEFAULT '',
  nMPINInvalidAttempt INT NOT NULL DEFAULT 0, dtExpiry DATE NOT NULL, sMPINPassword VARCHAR(200) NOT NULL DEFAULT '');
CREATE TABLE tbl_UserMPINHistory (nId INT AUTO_INCREMENT PRIMARY KEY, nWAUserId INT NOT NULL, sMPIN VARCHAR(200) NOT NULL);
INSERT INTO tbl_WAUser (nWAUserId, sLoginUserId, sLoginGroupId, sPassword, sPTN) VALUES (2006, 'MPINUSER', 'GRP1', 'UtcICVCay3k=', 'GHK4xpACpNw=');
INSERT INTO tbl_UserMPIN VALUES (2006, 'GBiP/eaVsP0=', '', 0, CURRENT_DATE + INTERVAL 30 DAY, '3Uq5C55GDxk=');
-- nStatus 1 active, 0 inactive, 2 locked (after 3 failed logins); nLoginAllowed and nMarginPlusAllowed are segment masks
CREATE TABLE tbl_TradingUser (nWAUserId INT PRIMARY KEY, sUserName VARCHAR(100) NOT NULL, bLoginThroughOdin INT NOT NULL, bOdinUser INT NOT NULL,
  sUserCode VARCHAR(20) NOT NULL, nLoginAllowed INT NOT NULL, nMarginPlusAllowed INT NOT NULL, nProductAllowed INT NOT NULL, nMarginAllowed INT NOT NULL,
  nBracketOrderSegments BIGINT NOT NULL, nStatus INT NOT NULL DEFAULT 1, nFailedLogins INT NOT NULL DEFAULT 0, nVendorId INT NOT NULL DEFAULT 0);
INSERT INTO tbl_TradingUser VALUES
 (2001, 'Trader One', 1, 1, 'D00002', 2075, 1, 15, 1, 0, 1, 0, 0), (2002, 'Web User', 0, 0, 'W00001', 1, 0, 7, 1, 0, 1, 0, 0),
 (2003, 'Locked User', 0, 0, 'W00002', 1, 0, 7, 1, 0, 2, 3, 0), (2004, 'Idle User', 0, 0, 'W00003', 1, 0, 7, 1, 0, 0, 0, 0),
 (2006, 'MPIN User', 0, 0, 'W00004', 1, 0, 7, 1, 0, 1, 0, 0);
INSERT INTO tbl_WAUser (nWAUserId, sLoginUserId, sLoginGroupId, sPassword, sPTN) VALUES (2005, 'RESTUSER', 'GRP1', '', 'GHK4xpACpNw=');
INSERT INTO tbl_TradingUser VALUES (2005, 'Rest User', 1, 1, 'D00003', 2075, 1, 15, 1, 0, 1, 0, 0);
-- TRADER1's OC sessions are also kept by the session store; RESTUSER's order interface is its REST API (OCType 1)
UPDATE tbl_UserInfo SET OCSessionRedisURL = 'http://127.0.0.1:8093/' WHERE sUserId = 'TRADER1';
INSERT INTO tbl_UserInfo (sUserId, sGroupId, UserUniqueId, OMConString, OFConString, OCProfileDBConString, OCTransactionDBConString,
  OCMsmqpath, OCTransMsmqpath, OCType, LoginThroughOdin, OdinUser)
SELECT 'RESTUSER', 'GRP1', '2005', i.OMConString, i.OFConString, i.OCProfileDBConString, i.OCTransactionDBConString, 'http://127.0.0.1:8093/',
       'http://127.0.0.1:8093/', 1, 1, 1 FROM tbl_UserInfo i WHERE i.sUserId = 'TRADER1';
INSERT INTO tbl_UserInfo (sUserId, sGroupId, UserUniqueId, OMConString, OFConString, OCProfileDBConString, OCTransactionDBConString,
  OCMsmqpath, OCTransMsmqpath, LoginThroughOdin, OdinUser)
SELECT u.sLoginUserId, 'GRP1', CAST(u.nWAUserId AS CHAR), i.OMConString, i.OFConString, i.OCProfileDBConString, i.OCTransactionDBConString, i.OCMsmqpath,
       i.OCTransMsmqpath, 0, 0 FROM tbl_WAUser u JOIN tbl_UserInfo i ON i.sUserId = 'TRADER1' WHERE u.nWAUserId IN (2002, 2003, 2004, 2006);
CREATE TABLE tbl_WASession (nWAUserId INT NOT NULL, sSessionId VARCHAR(64) NOT NULL, sClientIP VARCHAR(50) NOT NULL DEFAULT '', nProductId INT NOT NULL DEFAULT 0,
  dtLogin DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, PRIMARY KEY (nWAUserId, sSessionId));
CREATE TABLE tbl_PTNRequest (nId INT AUTO_INCREMENT PRIMARY KEY, sUserId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL,
  dtRequest DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP);
INSERT INTO tbl_MsgMaster VALUES ('3', 'User is locked'), ('4', 'User is inactive'), ('103', 'MPIN has expired, set a new one'),
 ('104', 'MPIN cannot be one of the last {0}'), ('105', 'MPIN attempts exceeded, MPIN reset'), ('106', 'Invalid MPIN, last attempt left'),
 ('107', 'Invalid MPIN, attempt {0} of {1}'), ('108', 'MPIN not set');

DELIMITER //
-- table 0: the login switches, identity and UserInfo columns; 1: product switches; 4: the order interface's login counter;
-- 7: allied products; 8: the 2FA vendor; 10: the MPIN (tables 2, 3, 5, 6 and 9 are not read)
CREATE PROCEDURE stp_GetWALoginRelatedDetails(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN sOCUserIdForHA VARCHAR(50))
BEGIN
  SELECT t.bLoginThroughOdin, t.bOdinUser, u.nWAUserId, u.sLoginGroupId, t.sUserCode, t.nLoginAllowed, t.nMarginPlusAllowed, i.UserUniqueId, i.OMConString, i.OFConString,
         i.OCProfileDBConString, i.OCTransactionDBConString, i.OCMsmqpath, i.OCTransMsmqpath, i.OCSessionRedisURL, i.OCType, i.ManagerInstanceId, i.MultiOC,
         i.LoginThroughOdin, i.OdinUser, i.SSOEnabled
    FROM tbl_WAUser u JOIN tbl_TradingUser t ON t.nWAUserId = u.nWAUserId LEFT JOIN tbl_UserInfo i ON i.sUserId = u.sLoginUserId AND i.sGroupId = u.sLoginGroupId
   WHERE u.sLoginUserId = sUserId AND (IFNULL(sGroupId, '') = '' OR u.sLoginGroupId = sGroupId);
  SELECT t.nProductAllowed, t.nMarginAllowed, t.nBracketOrderSegments FROM tbl_WAUser u JOIN tbl_TradingUser t ON t.nWAUserId = u.nWAUserId
   WHERE u.sLoginUserId = sUserId AND (IFNULL(sGroupId, '') = '' OR u.sLoginGroupId = sGroupId);
  SELECT 1 FROM DUAL WHERE 1 = 0;
  SELECT 1 FROM DUAL WHERE 1 = 0;
  SELECT '0' AS Counter;
  SELECT 1 FROM DUAL WHERE 1 = 0;
  SELECT 1 FROM DUAL WHERE 1 = 0;
  SELECT '0' AS nAlliedProductAllowed;
  SELECT t.nVendorId FROM tbl_WAUser u JOIN tbl_TradingUser t ON t.nWAUserId = u.nWAUserId WHERE u.sLoginUserId = sUserId;
  SELECT 1 FROM DUAL WHERE 1 = 0;
  SELECT m.sMPIN, m.sUDID, m.nMPINInvalidAttempt, DATEDIFF(m.dtExpiry, CURDATE()) AS ExpiryDaysRem
    FROM tbl_UserMPIN m JOIN tbl_WAUser u ON u.nWAUserId = m.nWAUserId WHERE u.sLoginUserId = sUserId AND m.sMPIN <> '';
END //

-- a web login: sAuthCode 0 with a new session id (sOCToken), 2 wrong password (locked at the third), 3 locked, 4 inactive;
-- a new password, when given, replaces the password
CREATE PROCEDURE stp_WALogin(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN sPassword VARCHAR(200), IN sNewPassword VARCHAR(200),
  IN sClientIP VARCHAR(50), IN nProductMode INT, IN nForceLogin INT)
BEGIN
  DECLARE nUser INT;
  DECLARE nState INT;
  DECLARE sStored VARCHAR(200);
  DECLARE sSession VARCHAR(64) DEFAULT REPLACE(UUID(), '-', '');
  SELECT u.nWAUserId, t.nStatus, u.sPassword INTO nUser, nState, sStored FROM tbl_WAUser u JOIN tbl_TradingUser t ON t.nWAUserId = u.nWAUserId
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
  IF nUser IS NULL THEN
    SELECT '2' AS sAuthCode, m.sMessage AS sAuthMsg, '' AS sOCToken FROM tbl_MsgMaster m WHERE m.sMsgCode = '2';
  ELSEIF nState = 2 THEN
    SELECT '3' AS sAuthCode, m.sMessage AS sAuthMsg, '' AS sOCToken FROM tbl_MsgMaster m WHERE m.sMsgCode = '3';
  ELSEIF nState = 0 THEN
    SELECT '4' AS sAuthCode, m.sMessage AS sAuthMsg, '' AS sOCToken FROM tbl_MsgMaster m WHERE m.sMsgCode = '4';
  ELSEIF sStored <> sPassword AND NOT EXISTS (SELECT 1 FROM tbl_UserMPIN m WHERE m.nWAUserId = nUser AND m.sMPINPassword = sPassword) THEN
    UPDATE tbl_TradingUser t SET t.nFailedLogins = t.nFailedLogins + 1, t.nStatus = IF(t.nFailedLogins + 1 >= 3, 2, t.nStatus) WHERE t.nWAUserId = nUser;
    SELECT '2' AS sAuthCode, m.sMessage AS sAuthMsg, '' AS sOCToken FROM tbl_MsgMaster m WHERE m.sMsgCode = '2';
  ELSE
    IF IFNULL(sNewPassword, '') <> '' THEN
      UPDATE tbl_WAUser u SET u.sPassword = sNewPassword WHERE u.nWAUserId = nUser;
    END IF;
    UPDATE tbl_TradingUser t SET t.nFailedLogins = 0 WHERE t.nWAUserId = nUser;
    INSERT INTO tbl_WASession (nWAUserId, sSessionId, sClientIP, nProductId) VALUES (nUser, sSession, IFNULL(sClientIP, ''), IFNULL(nProductMode, 0));
    SELECT '0' AS sAuthCode, '' AS sAuthMsg, sSession AS sOCToken;
  END IF;
END //

CREATE PROCEDURE stp_SetSession(IN sUserId VARCHAR(50), IN sSessionId VARCHAR(64))
BEGIN
  INSERT IGNORE INTO tbl_WASession (nWAUserId, sSessionId) SELECT u.nWAUserId, sSessionId FROM tbl_WAUser u WHERE u.sLoginUserId = sUserId;
END //

-- ends the user's web sessions (one when its id is given)
CREATE PROCEDURE stp_DeleteSession(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN sClientIP VARCHAR(50), IN sSessionId VARCHAR(64))
BEGIN
  DELETE s FROM tbl_WASession s JOIN tbl_WAUser u ON u.nWAUserId = s.nWAUserId
   WHERE u.sLoginUserId = sUserId AND (IFNULL(sGroupId, '') = '' OR u.sLoginGroupId = sGroupId)
     AND (IFNULL(sSessionId, '') = '' OR s.sSessionId = sSessionId);
END //

-- 1 when the session is the user's live web session
CREATE PROCEDURE stp_WACheckSession(IN nWAUserId INT, IN sSessionId VARCHAR(64))
BEGIN
  DECLARE nValid INT;
  SELECT COUNT(*) > 0 INTO nValid FROM tbl_WASession s WHERE s.nWAUserId = nWAUserId AND s.sSessionId = sSessionId;
  SELECT nValid;
END //

CREATE PROCEDURE stp_WACheckSessionByUserId(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN sSessionId VARCHAR(64))
BEGIN
  DECLARE nValid INT;
  SELECT COUNT(*) > 0 INTO nValid FROM tbl_WASession s JOIN tbl_WAUser u ON u.nWAUserId = s.nWAUserId
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId AND s.sSessionId = sSessionId;
  SELECT nValid;
END //

CREATE PROCEDURE stp_WAGetSessionId(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN nProductId INT)
BEGIN
  SELECT s.sSessionId FROM tbl_WASession s JOIN tbl_WAUser u ON u.nWAUserId = s.nWAUserId
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId ORDER BY s.dtLogin DESC LIMIT 1;
END //

CREATE PROCEDURE stp_GetUserName(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT t.sUserName FROM tbl_WAUser u JOIN tbl_TradingUser t ON t.nWAUserId = u.nWAUserId
   WHERE u.sLoginUserId = sUserId AND (IFNULL(sGroupId, '') = '' OR u.sLoginGroupId = sGroupId);
END //

CREATE PROCEDURE stp_WAInsertPTNRequest(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  DECLARE nRequest INT;
  INSERT INTO tbl_PTNRequest (sUserId, sGroupId) VALUES (sUserId, sGroupId);
  SET nRequest = LAST_INSERT_ID();
  SELECT nRequest;
END //
DELIMITER ;

-- TRADER1's second factor: a Verisign token (vendor 1); its mobile 9123456780 and e-mail cipher@example.com (as GenericMethods.Compress gives them)
INSERT INTO tbl_UserToken (nWAUserId, sTokenId, nVendorId, nLoginLevelStatus) VALUES (2001, 'VSMT00000001', 1, 1);
UPDATE tbl_WAUser u SET u.sMobileNo = x'1F8B0800000000000003B334343236313533B7300000A8544D230A000000',
  u.sEmail = x'1F8B08000000000000034BCE2CC8482D7248AD48CC2DC849D54BCECF0500FF531C1512000000' WHERE u.nWAUserId = 2001;
CREATE TABLE tbl_PasswordRequest (nId INT AUTO_INCREMENT PRIMARY KEY, nWAUserId INT NOT NULL, sClientIP VARCHAR(50) NOT NULL DEFAULT '',
  dtRequest DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP);

DELIMITER //
CREATE PROCEDURE stp_WAGetSecondLevelAuthDetails(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT t.nVendorId, t.sTokenId, t.nTokenState FROM tbl_UserToken t JOIN tbl_WAUser u ON u.nWAUserId = t.nWAUserId
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
END //

-- 1 when the mobile number (and, with nCheckAnswer 1, the security answer) and e-mail are the user's: a new password is asked for
CREATE PROCEDURE stp_WAValidateDataAndSendPwd(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN nQuestionCode INT, IN sAnswer VARCHAR(200),
  IN nCheckAnswer INT, IN sEmail VARBINARY(200), IN nFlag INT, IN sClientIP VARCHAR(50), IN sClientMAC VARCHAR(50), IN sMobileNo VARBINARY(200))
BEGIN
  DECLARE nUser INT;
  DECLARE nResult INT DEFAULT 0;
  SELECT u.nWAUserId INTO nUser FROM tbl_WAUser u WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId
     AND u.sMobileNo = sMobileNo AND u.sEmail = sEmail AND (nCheckAnswer = 0 OR INSTR(IFNULL(u.sUserQuestionAnswers, ''), sAnswer) > 0);
  IF nUser IS NOT NULL THEN
    INSERT INTO tbl_PasswordRequest (nWAUserId, sClientIP) VALUES (nUser, IFNULL(sClientIP, ''));
    SET nResult = 1;
  END IF;
  SELECT nResult;
END //

CREATE PROCEDURE stp_WAValidateData(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN sMobileNo VARBINARY(200))
BEGIN
  DECLARE nResult INT;
  SELECT COUNT(*) INTO nResult FROM tbl_WAUser u WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId AND u.sMobileNo = sMobileNo;
  SELECT nResult;
END //

CREATE PROCEDURE stp_UnlockUserTokenDetails(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN sTokenId VARCHAR(50), IN nVendorId INT,
  IN nAuthStatus INT, IN nTokenState INT)
BEGIN
  UPDATE tbl_UserToken t JOIN tbl_WAUser u ON u.nWAUserId = t.nWAUserId
     SET t.sTokenId = sTokenId, t.nVendorId = nVendorId, t.nAuthStatus = nAuthStatus, t.nTokenState = nTokenState, t.nLoginAttempts = 0
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
END //

CREATE PROCEDURE stp_UpdateTokenState(IN sTokenId VARCHAR(50), IN nTokenState INT)
BEGIN
  UPDATE tbl_UserToken t SET t.nTokenState = nTokenState WHERE t.sTokenId = sTokenId;
  SELECT t.nWAUserId, t.sTokenId, t.nTokenState FROM tbl_UserToken t WHERE t.sTokenId = sTokenId;
END //

CREATE PROCEDURE stp_GetProductAllowed(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT t.nProductAllowed FROM tbl_WAUser u JOIN tbl_TradingUser t ON t.nWAUserId = u.nWAUserId
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
END //

-- the user of a live web session
CREATE PROCEDURE stp_WAGetUserDetailsForDiet(IN sSessionId VARCHAR(64))
BEGIN
  SELECT u.sLoginUserId AS sUserId, u.sLoginGroupId AS sGroupID FROM tbl_WASession s JOIN tbl_WAUser u ON u.nWAUserId = s.nWAUserId
   WHERE s.sSessionId = sSessionId;
END //

CREATE PROCEDURE stp_WAEQSIPCheckSession(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN sSessionId VARCHAR(64), IN sProduct VARCHAR(30))
BEGIN
  SELECT u.sLoginUserId AS sUserId, u.sLoginGroupId AS sGroupID, s.sSessionId FROM tbl_WASession s JOIN tbl_WAUser u ON u.nWAUserId = s.nWAUserId
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId AND s.sSessionId = sSessionId;
END //

CREATE PROCEDURE stp_LoginFailedAttemptsCount(IN sUserCode VARCHAR(20))
BEGIN
  SELECT t.nFailedLogins FROM tbl_TradingUser t WHERE t.sUserCode = sUserCode;
END //
DELIMITER ;

DELIMITER //
-- 1 Save: a new MPIN (valid 30 days, kept in the history); 2 ResetMPIN: an invalid attempt more; 3: the MPIN's expiry extended
CREATE PROCEDURE stp_SetUserMPIN(IN nAction INT, IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN sMPIN VARCHAR(200))
BEGIN
  DECLARE nUser INT;
  SELECT u.nWAUserId INTO nUser FROM tbl_WAUser u WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
  IF nAction = 1 THEN
    INSERT INTO tbl_UserMPINHistory (nWAUserId, sMPIN) SELECT m.nWAUserId, m.sMPIN FROM tbl_UserMPIN m WHERE m.nWAUserId = nUser;
    UPDATE tbl_UserMPIN m SET m.sMPIN = sMPIN, m.nMPINInvalidAttempt = 0, m.dtExpiry = CURRENT_DATE + INTERVAL 30 DAY WHERE m.nWAUserId = nUser;
  ELSEIF nAction = 2 THEN
    UPDATE tbl_UserMPIN m SET m.nMPINInvalidAttempt = m.nMPINInvalidAttempt + 1 WHERE m.nWAUserId = nUser;
  ELSE
    UPDATE tbl_UserMPIN m SET m.dtExpiry = CURRENT_DATE + INTERVAL 30 DAY WHERE m.nWAUserId = nUser;
  END IF;
  SELECT IF(ROW_COUNT() > 0, '1', '0') AS Valid;
END //

CREATE PROCEDURE stp_GetUserOldMPINs(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50))
BEGIN
  SELECT h.sMPIN FROM tbl_UserMPINHistory h JOIN tbl_WAUser u ON u.nWAUserId = h.nWAUserId
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId ORDER BY h.nId DESC LIMIT 3;
END //

-- the forgotten password of a user whose MPIN attempts ran out: a request is kept and 1 answered
CREATE PROCEDURE stp_WAValidateDataAndSendForgotPwdReq(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN sEmail VARBINARY(200), IN sMobileNo VARBINARY(200),
  IN sPAN VARCHAR(20), IN n1 INT, IN n2 INT, IN sDOB VARCHAR(20), IN nReason INT, IN sClientIP VARCHAR(50), IN sClientMAC VARCHAR(50))
BEGIN
  DECLARE nResult INT DEFAULT 0;
  INSERT INTO tbl_PasswordRequest (nWAUserId, sClientIP) SELECT u.nWAUserId, IFNULL(sClientIP, '') FROM tbl_WAUser u
   WHERE u.sLoginUserId = sUserId AND u.sLoginGroupId = sGroupId;
  SET nResult = ROW_COUNT();
  SELECT nResult;
END //
DELIMITER ;

-- profile 3: the market watch columns (MWProcess's tags), and the templates named after each profile
INSERT INTO tbl_ReportColumn (nColumnProfileId, sColumnId, sColumnName, sDisplayName) VALUES
 (3, '1', 'Exchange', 'Exch.'), (3, '31', 'Symbol', 'Symbol'), (3, '8', 'LTP', 'LTP'), (3, '3', 'Buy Price', 'Buy Prc'), (3, '6', 'Sell Price', 'Sell Prc'),
 (3, '76', 'Close', 'Close'), (3, '380', 'DPR', 'DPR');
INSERT INTO tbl_ReportTemplate (nColumnProfileId, sUserCode, nTemplateName, sAssignedColumnsIDs, sAssignedColumnsNames) VALUES
 (3, '', 'DEFAULT', '1|31|8|3|6|76|380', 'Exch.|Symbol|LTP|Buy Prc|Sell Prc|Close|DPR');
CREATE TABLE tbl_ColumnTemplateProfile (sUserCode VARCHAR(20) NOT NULL, sProfileName VARCHAR(50) NOT NULL, sTemplateName VARCHAR(50) NOT NULL,
  PRIMARY KEY (sUserCode, sProfileName));

DELIMITER //
-- saves a user's template of a column profile with the display names of its columns, in their order
CREATE PROCEDURE stp_WASetTemplateDetailsForSL(IN nColumnProfileId INT, IN sUserCode VARCHAR(20), IN sTemplateName VARCHAR(50), IN sAssignedColumns VARCHAR(500),
  IN sSortColumn VARCHAR(10), IN sFreezeColumn VARCHAR(10), IN sAssignedProfiles VARCHAR(100), IN sDefault VARCHAR(5))
BEGIN
  REPLACE INTO tbl_ReportTemplate (nColumnProfileId, sUserCode, nTemplateName, sAssignedColumnsIDs, sAssignedColumnsNames, sAssignedProfiles, sSortByColumn,
    sColumnFreezeTill, cIsDefault)
  SELECT nColumnProfileId, sUserCode, IF(IFNULL(sTemplateName, '') = '', 'DEFAULT', sTemplateName), IFNULL(sAssignedColumns, ''),
         IFNULL((SELECT GROUP_CONCAT(c.sDisplayName ORDER BY FIND_IN_SET(c.sColumnId, REPLACE(sAssignedColumns, '|', ',')) SEPARATOR '|') FROM tbl_ReportColumn c
                  WHERE c.nColumnProfileId = nColumnProfileId AND FIND_IN_SET(c.sColumnId, REPLACE(sAssignedColumns, '|', ',')) > 0), ''),
         IFNULL(sAssignedProfiles, ''), IFNULL(sSortColumn, ''), IFNULL(sFreezeColumn, ''), IF(sDefault = '1', '1', '0');
END //

CREATE PROCEDURE stp_WASetTemplateDetails(IN nColumnProfileId INT, IN sUserCode VARCHAR(20), IN sTemplateName VARCHAR(50), IN sAssignedColumns VARCHAR(500),
  IN sSortColumn VARCHAR(10), IN sAssignedProfiles VARCHAR(100), IN sDefault VARCHAR(5))
BEGIN
  CALL stp_WASetTemplateDetailsForSL(nColumnProfileId, sUserCode, sTemplateName, sAssignedColumns, sSortColumn, '', sAssignedProfiles, sDefault);
END //

-- the user's templates of every column profile
CREATE PROCEDURE stp_WAGetUserTemplates(IN sUserCode VARCHAR(20))
BEGIN
  SELECT t.nColumnProfileId, t.nTemplateName, t.sAssignedColumnsIDs, t.sAssignedColumnsNames, t.sAssignedProfiles, t.sSortByColumn, t.sColumnFreezeTill,
         t.cIsDefault FROM tbl_ReportTemplate t WHERE t.sUserCode = sUserCode ORDER BY t.nColumnProfileId, t.nTemplateName;
END //

-- the columns of a column profile and the template that the user's market watch profile uses
CREATE PROCEDURE stp_WAGetTemplateDetailsForSL(IN sUserCode VARCHAR(20), IN sProfileName VARCHAR(50), IN nColumnProfileId INT)
BEGIN
  CALL stp_WAGetReportTemplateDetails(nColumnProfileId, sUserCode, (SELECT p.sTemplateName FROM tbl_ColumnTemplateProfile p
    WHERE p.sUserCode = sUserCode AND p.sProfileName = sProfileName), sProfileName);
END //

CREATE PROCEDURE stp_WADeleteUserTemplate(IN sUserCode VARCHAR(20), IN sTemplateName VARCHAR(50))
BEGIN
  DELETE FROM tbl_ReportTemplate WHERE tbl_ReportTemplate.sUserCode = sUserCode AND tbl_ReportTemplate.nTemplateName = sTemplateName;
END //

CREATE PROCEDURE stp_WAInsertUpdateColumnTemplate(IN sTemplateName VARCHAR(50), IN sProfileName VARCHAR(50), IN sUserCode VARCHAR(20))
BEGIN
  REPLACE INTO tbl_ColumnTemplateProfile VALUES (sUserCode, sProfileName, sTemplateName);
END //

CREATE PROCEDURE stp_WARenameProfileInColumnTemplate(IN sUserCode VARCHAR(20), IN sOldName VARCHAR(50), IN sNewName VARCHAR(50))
BEGIN
  UPDATE tbl_ColumnTemplateProfile t SET t.sProfileName = sNewName WHERE t.sUserCode = sUserCode AND t.sProfileName = sOldName;
END //
DELIMITER ;
UPDATE tbl_ApplicationParams SET sParamValue = 'http://127.0.0.1:8093/' WHERE nProductId = 1 AND sParamName = 'LLFC_API_URL';
INSERT INTO tbl_ApplicationParams VALUES (1, 'OMEX_API_URL', 'http://127.0.0.1:8093/'), (1, 'MARKET_PRICE_FROM_LLFC', 'OFF');

-- ---------------------------------------------------------------- indices, columns and column preferences
CREATE TABLE tbl_IndexInfoMaster (IndexSegId INT NOT NULL, nMarketSegmentId INT NOT NULL, Token INT NOT NULL, Exchange VARCHAR(20) NOT NULL,
  PRIMARY KEY (IndexSegId, Token));
INSERT INTO tbl_IndexInfoMaster VALUES (1, 1, 26000, 'NSE');
-- every column the front end can show, and each column profile's preferred columns
CREATE TABLE tbl_WAMasterLanteTorColumn (sColumnId VARCHAR(10) PRIMARY KEY, sColumnName VARCHAR(50) NOT NULL, nColumnWidth INT NOT NULL DEFAULT 80,
  cFilterType CHAR(1) NOT NULL DEFAULT 'T', cFullTypeName VARCHAR(20) NOT NULL DEFAULT 'Text');
INSERT INTO tbl_WAMasterLanteTorColumn (sColumnId, sColumnName) SELECT DISTINCT c.sColumnId, c.sColumnName FROM tbl_ReportColumn c
  WHERE c.nColumnProfileId = 1;
CREATE TABLE tbl_WAUserColumnPreference (nColumnProfileId INT PRIMARY KEY, sColumnPreference VARCHAR(500) NOT NULL);
INSERT INTO tbl_WAUserColumnPreference SELECT t.nColumnProfileId, t.sAssignedColumnsIDs FROM tbl_ReportTemplate t WHERE t.sUserCode = '';

DELIMITER //
CREATE PROCEDURE stp_GetIndexInfoMaster()
BEGIN
  SELECT i.IndexSegId, i.nMarketSegmentId, i.Token, i.Exchange FROM tbl_IndexInfoMaster i;
END //

CREATE PROCEDURE stp_WAUserColumnPreference()
BEGIN
  SELECT p.nColumnProfileId, p.sColumnPreference FROM tbl_WAUserColumnPreference p;
END //
DELIMITER ;

-- ---------------------------------------------------------------- filter watch: the properties a condition compares, and each user's saved conditions
CREATE TABLE tbl_FilterProperty (nPropertyId INT PRIMARY KEY, sPropertyName VARCHAR(50) NOT NULL);
INSERT INTO tbl_FilterProperty VALUES (0, 'LTP'), (1, 'Open'), (2, 'High'), (3, 'Low'), (4, 'Volume'), (9, 'Close');
CREATE TABLE tbl_FilterPropertyMap (nSourceId INT NOT NULL, nTargetId INT NOT NULL, PRIMARY KEY (nSourceId, nTargetId));
INSERT INTO tbl_FilterPropertyMap VALUES (0, 1), (0, 2), (0, 3), (0, 9), (4, 4);
CREATE TABLE tbl_UserCondition (sUserId VARCHAR(50) NOT NULL, sConditionName VARCHAR(100) NOT NULL, sConditionInfo VARCHAR(2000) NOT NULL,
  sConditionMode VARCHAR(20) NOT NULL, PRIMARY KEY (sUserId, sConditionName));
CREATE TABLE tbl_PredefinedConditionId (nPredefinedId INT NOT NULL, nConditionId INT NOT NULL, sConditionName VARCHAR(100) NOT NULL,
  PRIMARY KEY (nPredefinedId, nConditionId));
INSERT INTO tbl_PredefinedConditionId VALUES (102, 1, 'LTP above a value'), (102, 2, 'LTP above previous close');

DELIMITER //
CREATE PROCEDURE stp_GetAllProperties()
BEGIN
  SELECT p.nPropertyId, p.sPropertyName FROM tbl_FilterProperty p ORDER BY p.nPropertyId;
END //

CREATE PROCEDURE stp_GetMappedProperties(IN nSourceId INT)
BEGIN
  SELECT p.nPropertyId, p.sPropertyName FROM tbl_FilterPropertyMap m JOIN tbl_FilterProperty p ON p.nPropertyId = m.nTargetId
   WHERE m.nSourceId = nSourceId ORDER BY p.nPropertyId;
END //

CREATE PROCEDURE stp_GetConditionIds(IN nPredefinedId INT)
BEGIN
  SELECT c.nConditionId, c.sConditionName FROM tbl_PredefinedConditionId c WHERE c.nPredefinedId = nPredefinedId ORDER BY c.nConditionId;
END //

-- a saved condition replaces the user's condition of the same name; the answer lists the user's conditions
CREATE PROCEDURE stp_SaveUserConditions(IN sUserId VARCHAR(50), IN sConditionName VARCHAR(100), IN sConditionInfo VARCHAR(2000), IN sConditionMode VARCHAR(20))
BEGIN
  REPLACE INTO tbl_UserCondition VALUES (sUserId, sConditionName, sConditionInfo, sConditionMode);
  CALL stp_GetUserConditions(sUserId);
END //

CREATE PROCEDURE stp_GetUserConditions(IN sUserId VARCHAR(50))
BEGIN
  SELECT c.sConditionName, c.sConditionInfo, c.sConditionMode FROM tbl_UserCondition c WHERE c.sUserId = sUserId ORDER BY c.sConditionName;
END //

CREATE PROCEDURE stp_DeleteUserConditions(IN sUserId VARCHAR(50), IN sConditionName VARCHAR(100))
BEGIN
  DELETE FROM tbl_UserCondition WHERE tbl_UserCondition.sUserId = sUserId AND tbl_UserCondition.sConditionName = sConditionName;
  CALL stp_GetUserConditions(sUserId);
END //
DELIMITER ;

-- ---------------------------------------------------------------- mailbox: mails between the clients and the admin, by subject category
CREATE TABLE tbl_SubCategoryMaster (nSubCategoryId INT PRIMARY KEY, sSubCategoryName VARCHAR(100) NOT NULL);
INSERT INTO tbl_SubCategoryMaster VALUES (1, 'Funds'), (2, 'Orders'), (3, 'Others');
CREATE TABLE tbl_ClientMail (nID INT AUTO_INCREMENT PRIMARY KEY, sClientId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL, sClientName VARCHAR(100) NOT NULL,
  sAdminName VARCHAR(100) NOT NULL, nSubCategoryId INT NOT NULL, sContent VARCHAR(4000) NOT NULL, dtSentDate DATETIME NOT NULL, nReadStatus INT NOT NULL,
  nReplyStatus INT NOT NULL);

DELIMITER //
-- a mail (nID 0: a new one) ; 0 when it is kept
CREATE PROCEDURE stp_WAInsertClientMail(IN nID INT, IN sClientId VARCHAR(50), IN sGroupId VARCHAR(50), IN sClientName VARCHAR(100), IN sAdminName VARCHAR(100),
  IN nSubCategoryId INT, IN sContent VARCHAR(4000), IN nReadStatus INT, IN nReplyStatus INT)
BEGIN
  INSERT INTO tbl_ClientMail (sClientId, sGroupId, sClientName, sAdminName, nSubCategoryId, sContent, dtSentDate, nReadStatus, nReplyStatus)
    VALUES (sClientId, sGroupId, sClientName, sAdminName, nSubCategoryId, sContent, NOW(), nReadStatus, nReplyStatus);
  SELECT 0 AS nResult;
END //

CREATE PROCEDURE stp_WAGetSubCatogeryMasterDetails()
BEGIN
  SELECT c.nSubCategoryId, c.sSubCategoryName FROM tbl_SubCategoryMaster c ORDER BY c.nSubCategoryId;
END //

-- the mails of a client (nID 0: all; dates dd/MM/yyyy and category when given), newest first; flag R opens mail nID: it is read from then on
CREATE PROCEDURE stp_WAGetClientMailDetails(IN nID INT, IN sClientId VARCHAR(50), IN sGroupId VARCHAR(50), IN sFlag VARCHAR(5), IN sFromDate VARCHAR(20),
  IN sToDate VARCHAR(20), IN sSubCategoryId VARCHAR(10))
BEGIN
  IF sFlag = 'R' THEN
    UPDATE tbl_ClientMail SET nReadStatus = 1 WHERE tbl_ClientMail.nID = nID;
  END IF;
  SELECT m.nID, m.sClientId, m.sGroupId, m.sClientName, m.sAdminName, m.nSubCategoryId, c.sSubCategoryName, m.sContent, m.dtSentDate, m.nReadStatus,
         m.nReplyStatus
    FROM tbl_ClientMail m JOIN tbl_SubCategoryMaster c ON c.nSubCategoryId = m.nSubCategoryId
   WHERE (nID = 0 OR m.nID = nID) AND (IFNULL(sClientId, '') = '' OR m.sClientId = sClientId) AND (IFNULL(sGroupId, '') = '' OR m.sGroupId = sGroupId)
     AND (IFNULL(sFromDate, '') = '' OR DATE(m.dtSentDate) >= STR_TO_DATE(sFromDate, '%d/%m/%Y'))
     AND (IFNULL(sToDate, '') = '' OR DATE(m.dtSentDate) <= STR_TO_DATE(sToDate, '%d/%m/%Y'))
     AND (IFNULL(sSubCategoryId, '') IN ('', '0') OR m.nSubCategoryId = sSubCategoryId)
   ORDER BY m.nID DESC;
END //
DELIMITER ;

-- ---------------------------------------------------------------- users' screen preferences (INFOPAGE 1/0, ONLINEMSGMODE) and the interop segments of a single-interface template
CREATE TABLE tbl_UserPreference (sUserCode VARCHAR(20) NOT NULL, sPreference VARCHAR(30) NOT NULL, sValue VARCHAR(50) NOT NULL, PRIMARY KEY (sUserCode, sPreference));
INSERT INTO tbl_UserPreference VALUES ('D00002', 'ONLINEMSGMODE', 'POPUP');
-- the interop (single clearing) settings of each single-interface template, per combined segment (1 equity, 2 F&O): the preferred
-- clearing corporation (-1 none) and the segment whose broadcast values the combined positions
CREATE TABLE tbl_InteropDetail (sTemplateId VARCHAR(20) NOT NULL, nCombinedSegmentId INT NOT NULL, nInteropPreferredCCL INT NOT NULL,
  nPreferredExchangeforBroadcast INT NOT NULL, PRIMARY KEY (sTemplateId, nCombinedSegmentId));
INSERT INTO tbl_InteropDetail VALUES ('1', 1, -1, 0), ('1', 2, 1, 521);

DELIMITER //
CREATE PROCEDURE stp_GetUserPreference(IN sUserCode VARCHAR(20), IN sPreference VARCHAR(30))
BEGIN
  SELECT p.sValue FROM tbl_UserPreference p WHERE p.sUserCode = sUserCode AND p.sPreference = sPreference;
END //

CREATE PROCEDURE stp_SaveUserPreference(IN sUserCode VARCHAR(20), IN sPreference VARCHAR(30), IN sValue VARCHAR(50))
BEGIN
  REPLACE INTO tbl_UserPreference VALUES (sUserCode, sPreference, sValue);
END //

CREATE PROCEDURE stp_GetInteropDetails(IN sTemplateId VARCHAR(20))
BEGIN
  SELECT i.nCombinedSegmentId, i.nInteropPreferredCCL, i.nPreferredExchangeforBroadcast FROM tbl_InteropDetail i WHERE i.sTemplateId = sTemplateId
   ORDER BY i.nCombinedSegmentId;
END //
DELIMITER ;

-- ---------------------------------------------------------------- the trading front end's menu (by product: 0 always, 1 trading, 2 MF, 3 IPO ...) and its forms' session and view-state types
CREATE TABLE tbl_TradingMenu (nMenuId INT PRIMARY KEY, nParentId INT NOT NULL, nProductId INT NOT NULL, sMenuName VARCHAR(50) NOT NULL, sUrl VARCHAR(200) NOT NULL);
INSERT INTO tbl_TradingMenu VALUES (1, 0, 0, 'Home', 'Home.aspx'), (2, 0, 1, 'Trading', ''), (3, 2, 1, 'Order Entry', 'OrderEntry.aspx'),
 (4, 2, 1, 'Order Book', 'OrderBook.aspx'), (5, 0, 2, 'Mutual Funds', 'MF.aspx'), (6, 0, 3, 'IPO', 'IPO.aspx');
CREATE TABLE tbl_FormConfig (sFormId VARCHAR(50) PRIMARY KEY, nSessionType INT NOT NULL, nViewStateType INT NOT NULL);
INSERT INTO tbl_FormConfig VALUES ('OrderEntry', 1, 0), ('OrderBook', 1, 1), ('Home', 0, 1);

DELIMITER //
-- the menu items of the products of <ProductsAllowed><Product ProductId/></ProductsAllowed>
CREATE PROCEDURE stp_GetTradingMenu(IN sProductsXml TEXT)
BEGIN
  SELECT m.nMenuId, m.nParentId, m.nProductId, m.sMenuName, m.sUrl FROM tbl_TradingMenu m
   WHERE FIND_IN_SET(m.nProductId, REPLACE(ExtractValue(sProductsXml, '//@ProductId'), ' ', ',')) > 0 ORDER BY m.nMenuId;
END //

-- table 0: each form's session type; 1: its view-state type
CREATE PROCEDURE stp_GetFormConfigDetails()
BEGIN
  SELECT f.sFormId, f.nSessionType AS nType FROM tbl_FormConfig f ORDER BY f.sFormId;
  SELECT f.sFormId, f.nViewStateType AS nType FROM tbl_FormConfig f ORDER BY f.sFormId;
END //
DELIMITER ;

-- ---------------------------------------------------------------- the dealer id of each manager (by its IP address) for payment-gateway collateral requests
CREATE TABLE tbl_ManagerDealer (sManagerIp VARCHAR(40) PRIMARY KEY, sDealerId VARCHAR(20) NOT NULL);
INSERT INTO tbl_ManagerDealer VALUES ('127.0.0.1', 'PGDEALER');
DELIMITER //
CREATE PROCEDURE stp_GetManagerDealerID(IN sManagerIp VARCHAR(40))
BEGIN
  SELECT d.sDealerId FROM tbl_ManagerDealer d WHERE d.sManagerIp = sManagerIp;
END //
DELIMITER ;

-- ---------------------------------------------------------------- addendum notices (status 1: active) shown to users between their dates until accepted, and the users' answers
CREATE TABLE tbl_Notice (nNoticeId INT AUTO_INCREMENT PRIMARY KEY, sTitle VARCHAR(200) NOT NULL, sDescription VARCHAR(4000) NOT NULL, dtFrom DATE NOT NULL,
  dtTo DATE NOT NULL, sEnteredBy VARCHAR(50) NOT NULL, sStatus VARCHAR(5) NOT NULL, nActionOnReject INT NOT NULL DEFAULT 0, sLogOffMessage VARCHAR(200) NOT NULL DEFAULT '',
  nShowCheckBox INT NOT NULL DEFAULT 0, sCheckBoxLabel VARCHAR(200) NOT NULL DEFAULT '', sRepeatOn VARCHAR(20) NOT NULL DEFAULT '', sSegmentAllowed VARCHAR(20) NOT NULL DEFAULT '');
CREATE TABLE tbl_NoticeStatus (sUserId VARCHAR(50) NOT NULL, sGroupId VARCHAR(50) NOT NULL, nNoticeId INT NOT NULL, sIPAddress VARCHAR(40) NOT NULL,
  sMACAddress VARCHAR(40) NOT NULL, nStatus INT NOT NULL, nProduct INT NOT NULL, dtAnswered DATETIME NOT NULL, PRIMARY KEY (sUserId, sGroupId, nNoticeId));

DELIMITER //
-- mode I adds a notice, U changes it, D removes it (nothing answered when done; WA310: the title exists, WA4: the dates are wrong);
-- any other mode lists the notices (id 0: all)
CREATE PROCEDURE stp_NoticeMaster(IN sMode VARCHAR(5), IN sDescription VARCHAR(4000), IN sTitle VARCHAR(200), IN sFromDate VARCHAR(20), IN sToDate VARCHAR(20),
  IN sEnteredBy VARCHAR(50), IN nNoticeId INT, IN sStatus VARCHAR(5))
BEGIN
  IF sMode IN ('I', 'U') AND (STR_TO_DATE(sFromDate, '%d/%m/%Y') IS NULL OR STR_TO_DATE(sToDate, '%d/%m/%Y') < STR_TO_DATE(sFromDate, '%d/%m/%Y')) THEN
    SELECT 'WA4';
  ELSEIF sMode = 'I' AND EXISTS (SELECT 1 FROM tbl_Notice n WHERE n.sTitle = sTitle) THEN
    SELECT 'WA310';
  ELSEIF sMode = 'I' THEN
    INSERT INTO tbl_Notice (sTitle, sDescription, dtFrom, dtTo, sEnteredBy, sStatus)
      VALUES (sTitle, sDescription, STR_TO_DATE(sFromDate, '%d/%m/%Y'), STR_TO_DATE(sToDate, '%d/%m/%Y'), sEnteredBy, sStatus);
  ELSEIF sMode = 'U' THEN
    UPDATE tbl_Notice n SET n.sTitle = sTitle, n.sDescription = sDescription, n.dtFrom = STR_TO_DATE(sFromDate, '%d/%m/%Y'),
      n.dtTo = STR_TO_DATE(sToDate, '%d/%m/%Y'), n.sEnteredBy = sEnteredBy, n.sStatus = sStatus WHERE n.nNoticeId = nNoticeId;
  ELSEIF sMode = 'D' THEN
    DELETE FROM tbl_Notice WHERE tbl_Notice.nNoticeId = nNoticeId;
  ELSE
    SELECT n.nNoticeId, n.sTitle, n.sDescription, DATE_FORMAT(n.dtFrom, '%d/%m/%Y') AS sFromDate, DATE_FORMAT(n.dtTo, '%d/%m/%Y') AS sToDate, n.sEnteredBy, n.sStatus
      FROM tbl_Notice n WHERE nNoticeId = 0 OR n.nNoticeId = nNoticeId ORDER BY n.nNoticeId;
  END IF;
END //

-- mode A keeps a user's answer to a notice (nothing answered when done); any other mode lists the user's answers
CREATE PROCEDURE stp_NoticeStatus(IN sMode VARCHAR(5), IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN nNoticeId INT, IN sIPAddress VARCHAR(40),
  IN sMACAddress VARCHAR(40), IN nStatus INT, IN nProduct INT)
BEGIN
  IF sMode = 'A' THEN
    REPLACE INTO tbl_NoticeStatus VALUES (sUserId, sGroupId, nNoticeId, IFNULL(sIPAddress, ''), IFNULL(sMACAddress, ''), nStatus, nProduct, NOW());
  ELSE
    SELECT s.nNoticeId, n.sTitle, s.nStatus, s.dtAnswered FROM tbl_NoticeStatus s JOIN tbl_Notice n ON n.nNoticeId = s.nNoticeId
     WHERE s.sUserId = sUserId AND s.sGroupId = sGroupId ORDER BY s.nNoticeId;
  END IF;
END //

-- the active notices of today that the user has not accepted, each list joined by | (a row each when a product is named)
CREATE PROCEDURE stp_GetAccepetdNoticeStatus(IN sUserId VARCHAR(50), IN sGroupId VARCHAR(50), IN nActionOnReject INT, IN sProduct VARCHAR(20))
BEGIN
  IF sProduct IS NOT NULL THEN
    SELECT n.nNoticeId, n.sTitle, n.sDescription, n.nActionOnReject, n.sLogOffMessage, n.nShowCheckBox, n.sCheckBoxLabel, n.sRepeatOn, n.sSegmentAllowed
      FROM tbl_Notice n
     WHERE n.sStatus = '1' AND CURDATE() BETWEEN n.dtFrom AND n.dtTo
       AND NOT EXISTS (SELECT 1 FROM tbl_NoticeStatus s WHERE s.sUserId = sUserId AND s.sGroupId = sGroupId AND s.nNoticeId = n.nNoticeId AND s.nStatus = 1)
     ORDER BY n.nNoticeId;
  ELSE
    SELECT IFNULL(GROUP_CONCAT(n.sDescription ORDER BY n.nNoticeId SEPARATOR '|'), '') AS `Notice List`,
    IFNULL(GROUP_CONCAT(n.nNoticeId ORDER BY n.nNoticeId SEPARATOR '|'), '') AS `Notice ID List`,
    IFNULL(GROUP_CONCAT(n.sTitle ORDER BY n.nNoticeId SEPARATOR '|'), '') AS `Notice Title List`,
    IFNULL(GROUP_CONCAT(n.nActionOnReject ORDER BY n.nNoticeId SEPARATOR '|'), '') AS ActionOnRejectList,
    IFNULL(GROUP_CONCAT(n.sLogOffMessage ORDER BY n.nNoticeId SEPARATOR '|'), '') AS LogOffMessageList,
    IFNULL(GROUP_CONCAT(n.nShowCheckBox ORDER BY n.nNoticeId SEPARATOR '|'), '') AS ShowCheckBoxList,
    IFNULL(GROUP_CONCAT(n.sCheckBoxLabel ORDER BY n.nNoticeId SEPARATOR '|'), '') AS CheckBoxLabelList,
    IFNULL(GROUP_CONCAT(n.sRepeatOn ORDER BY n.nNoticeId SEPARATOR '|'), '') AS RepeatOn,
    IFNULL(GROUP_CONCAT(n.sSegmentAllowed ORDER BY n.nNoticeId SEPARATOR '|'), '') AS SegmentAllowed
    FROM tbl_Notice n
   WHERE n.sStatus = '1' AND CURDATE() BETWEEN n.dtFrom AND n.dtTo
     AND NOT EXISTS (SELECT 1 FROM tbl_NoticeStatus s WHERE s.sUserId = sUserId AND s.sGroupId = sGroupId AND s.nNoticeId = n.nNoticeId AND s.nStatus = 1);
  END IF;
END //

CREATE PROCEDURE stp_GetNoticeAcceptanceDetails()
BEGIN
  SELECT s.sUserId, s.sGroupId, s.nNoticeId, n.sTitle, s.nStatus, s.sIPAddress, s.dtAnswered FROM tbl_NoticeStatus s JOIN tbl_Notice n ON n.nNoticeId = s.nNoticeId
   ORDER BY s.nNoticeId, s.sUserId;
END //

CREATE PROCEDURE stp_GetIndividualNoticeDetails(IN nNoticeId INT, IN nStatus INT)
BEGIN
  SELECT n.nNoticeId, n.sTitle, n.sDescription, DATE_FORMAT(n.dtFrom, '%d/%m/%Y') AS sFromDate, DATE_FORMAT(n.dtTo, '%d/%m/%Y') AS sToDate, n.sStatus
    FROM tbl_Notice n WHERE n.nNoticeId = nNoticeId;
END //
DELIMITER ;
