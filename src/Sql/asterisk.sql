-- The program's own tables in the PBX's database "asterisk" (Global.createTables("asterisk")).
-- Statements are separated by semicolons and create only what is missing.
CREATE TABLE IF NOT EXISTS asterisk.pages (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    Name VARCHAR(100) NOT NULL
) DEFAULT CHARSET=utf8;
CREATE TABLE IF NOT EXISTS asterisk.filter_report (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    Name VARCHAR(100) NOT NULL,
    Query TEXT,
    KindOfFilter INT NOT NULL
) DEFAULT CHARSET=utf8;
CREATE TABLE IF NOT EXISTS asterisk.bilings (
    Ext VARCHAR(20) PRIMARY KEY,
    Id VARCHAR(20),
    BilSec INT NOT NULL DEFAULT 0,
    Limit_amount_add DOUBLE NOT NULL DEFAULT 0,
    Num_card VARCHAR(50) NULL UNIQUE,
    Comment VARCHAR(255),
    Date DATETIME NULL
) DEFAULT CHARSET=utf8;
CREATE TABLE IF NOT EXISTS asterisk.ext_limit_history (
    HistoryId INT AUTO_INCREMENT PRIMARY KEY,
    Date DATETIME NOT NULL,
    Student VARCHAR(50),
    User VARCHAR(50),
    Sum INT NOT NULL
) DEFAULT CHARSET=utf8;
CREATE TABLE IF NOT EXISTS asterisk.distributing_reports (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    TimeSend VARCHAR(50) NOT NULL,
    FilterReport INT NOT NULL,
    Email VARCHAR(255),
    Frequency INT NOT NULL DEFAULT 0,
    Active TINYINT(1) NOT NULL DEFAULT 1,
    Last_date_send DATETIME NULL
) DEFAULT CHARSET=utf8;
CREATE TABLE IF NOT EXISTS asterisk.control_extensions (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    Que VARCHAR(20) NOT NULL,
    TimeSend VARCHAR(20) NOT NULL,
    Phon VARCHAR(255),
    Mail VARCHAR(255),
    FromTime VARCHAR(50) NOT NULL,
    ToTime VARCHAR(50) NOT NULL
) DEFAULT CHARSET=utf8;
CREATE TABLE IF NOT EXISTS asterisk.sms_history (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    Phone VARCHAR(1000),
    Message TEXT,
    DateOfSend DATETIME NOT NULL,
    Kind VARCHAR(20)
) DEFAULT CHARSET=utf8;
CREATE TABLE IF NOT EXISTS asterisk.sms_templates (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    TextTemplate TEXT
) DEFAULT CHARSET=utf8;
CREATE TABLE IF NOT EXISTS asterisk.phonebook (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    Lastname VARCHAR(100),
    Firstname VARCHAR(100),
    Phone1 VARCHAR(50),
    Phone2 VARCHAR(50),
    Mail VARCHAR(255),
    Private VARCHAR(20),
    Company VARCHAR(100)
) DEFAULT CHARSET=utf8;
CREATE TABLE IF NOT EXISTS asterisk.phonebook_groups (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    Name VARCHAR(100)
) DEFAULT CHARSET=utf8;
CREATE TABLE IF NOT EXISTS asterisk.blocking_numbers (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    Number VARCHAR(50) NOT NULL UNIQUE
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
