-- The program's own tables in the PBX's database "asterisk" (Global.createTables("asterisk")).
-- Statements are separated by semicolons and create only what is missing.
CREATE TABLE IF NOT EXISTS asterisk.pages (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    Name VARCHAR(100) NOT NULL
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
