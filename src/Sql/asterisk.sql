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
