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
