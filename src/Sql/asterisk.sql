-- The program's own tables in the PBX's database "asterisk" (Global.createTables("asterisk")).
-- Statements are separated by semicolons and create only what is missing.
CREATE TABLE IF NOT EXISTS asterisk.pages (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    Name VARCHAR(100) NOT NULL
) DEFAULT CHARSET=utf8;
CREATE TABLE IF NOT EXISTS asterisk.privileges (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    User VARCHAR(100),
    Pass VARCHAR(100),
    IsAdmin TINYINT(1) NOT NULL DEFAULT 0,
    PhysicalExt VARCHAR(20),
    TimeForInCamingCall INT NOT NULL DEFAULT 0,
    Exten_fop2 VARCHAR(20),
    Password_fop2 VARCHAR(100),
    UsrSms VARCHAR(100),
    PassSms VARCHAR(100),
    QuestionnaireOrMesege INT NOT NULL DEFAULT 0,
    Visual_Page VARCHAR(1000),
    IfThereIsWhatch TINYINT(1) NOT NULL DEFAULT 0,
    Extensions VARCHAR(1000),
    CanAddGroups TINYINT(1) NOT NULL DEFAULT 0,
    Mail VARCHAR(200)
) DEFAULT CHARSET=utf8;
CREATE TABLE IF NOT EXISTS asterisk.company_settings (
    WhachAfterMe VARCHAR(20),
    NumExtOpenDoor VARCHAR(20),
    NumOpenDoor VARCHAR(20),
    NumSecon FLOAT NOT NULL DEFAULT 0,
    Limit_amount_add DOUBLE NOT NULL DEFAULT 0,
    LimitMailExceptionAlert VARCHAR(200),
    UserAdministrator VARCHAR(1000)
) DEFAULT CHARSET=utf8;
