-- Schema of the MySQL provider for MariaDB: the command list and the named sequences.
-- The procedure names are the ones that the telnotra config section names.

CREATE TABLE IF NOT EXISTS CMD_Command (
    Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    Name VARCHAR(100) NOT NULL,
    GroupName VARCHAR(100) NULL,
    CommandText TEXT NOT NULL,
    CommandType INT NOT NULL DEFAULT 1,          -- System.Data.CommandType: 1 Text, 4 StoredProcedure
    Version INT NOT NULL DEFAULT 1,
    Parameters VARCHAR(1000) NULL                -- parameter names in order, comma separated
);

CREATE TABLE IF NOT EXISTS SEQ_Sequence (
    Name VARCHAR(100) NOT NULL PRIMARY KEY,
    Value BIGINT NOT NULL DEFAULT 0
);

DELIMITER //

-- Highest version first, so that the first row of a name is the one kept.
DROP PROCEDURE IF EXISTS proc_CMD_GetCommands //
CREATE PROCEDURE proc_CMD_GetCommands()
BEGIN
    SELECT Name, CommandText, CommandType, Version, Parameters
    FROM CMD_Command ORDER BY Version DESC, Id;
END //

DROP PROCEDURE IF EXISTS proc_CMD_GetCommandsForGroup //
CREATE PROCEDURE proc_CMD_GetCommandsForGroup(IN _group VARCHAR(100))
BEGIN
    SELECT Name, CommandText, CommandType, Version, Parameters
    FROM CMD_Command WHERE GroupName = _group ORDER BY Version DESC, Id;
END //

-- Moves the named sequence on and returns its new value as a signed BIGINT; no row for an unknown name.
DROP PROCEDURE IF EXISTS proc_SEQ_NextValue //
CREATE PROCEDURE proc_SEQ_NextValue(IN sequenceName VARCHAR(100))
BEGIN
    UPDATE SEQ_Sequence SET Value = LAST_INSERT_ID(Value + 1) WHERE Name = sequenceName;
    SELECT CAST(LAST_INSERT_ID() AS SIGNED) AS Value FROM SEQ_Sequence WHERE Name = sequenceName;
END //

DELIMITER ;
