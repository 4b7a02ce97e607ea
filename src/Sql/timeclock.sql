-- The time clock's tables in the PBX's database "timeclock" (df.createTimeClock() creates the database,
-- Global.createTables("timeclock") these tables), separated by semicolons. A punch is an "in" or "out" time of an
-- employee, a day row holds the comment of an employee's day, both follow the employee's user name.
CREATE TABLE IF NOT EXISTS timeclock.offices (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    OfficeName VARCHAR(100) NOT NULL
) DEFAULT CHARSET=utf8;
CREATE TABLE IF NOT EXISTS timeclock.employees (
    Num INT AUTO_INCREMENT PRIMARY KEY,
    UserName VARCHAR(100) NOT NULL UNIQUE,
    Id VARCHAR(20),
    Mail VARCHAR(100),
    GroupName VARCHAR(100),
    Office VARCHAR(20),
    StandardHours INT
) DEFAULT CHARSET=utf8;
CREATE TABLE IF NOT EXISTS timeclock.punches (
    Num INT AUTO_INCREMENT PRIMARY KEY,
    UserName VARCHAR(100) NOT NULL,
    PunchTime DATETIME NOT NULL,
    Direction VARCHAR(3) NOT NULL,
    INDEX (UserName, PunchTime),
    FOREIGN KEY (UserName) REFERENCES timeclock.employees (UserName) ON UPDATE CASCADE ON DELETE CASCADE
) DEFAULT CHARSET=utf8;
CREATE TABLE IF NOT EXISTS timeclock.days (
    UserName VARCHAR(100) NOT NULL,
    Day DATE NOT NULL,
    Comment VARCHAR(255),
    PRIMARY KEY (UserName, Day),
    FOREIGN KEY (UserName) REFERENCES timeclock.employees (UserName) ON UPDATE CASCADE ON DELETE CASCADE
) DEFAULT CHARSET=utf8;
