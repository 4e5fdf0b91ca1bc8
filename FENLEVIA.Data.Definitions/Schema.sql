-- Creates the nine tables of DataEnums, columns in that order: Retrieve and the business objects
-- copy columns by position. Ids are numbered by the database; Yes/No columns default to 0 as in Jet.
-- Setup: mkdir -p ~/MPData && sqlite3 ~/MPData/BinBot.mdb < Schema.sql

CREATE TABLE BinFolder (
	BinFolderId INTEGER PRIMARY KEY AUTOINCREMENT,
	BinFolderName VARCHAR(255),
	BinFolderDescription VARCHAR(255)
);
CREATE TABLE BinFile (
	BinFileId INTEGER PRIMARY KEY AUTOINCREMENT,
	PhysicalName VARCHAR(255),
	FriendlyName VARCHAR(255),
	DateLastChecked DATETIME,
	DoesExist BIT NOT NULL DEFAULT 0,
	LastSessionId INTEGER,
	LevelId INTEGER,
	Ignore BIT NOT NULL DEFAULT 0,
	Width INTEGER,
	Height INTEGER,
	R INTEGER,
	B INTEGER,
	G INTEGER
);
CREATE TABLE BinFolderBinFileMap (
	MapId INTEGER PRIMARY KEY AUTOINCREMENT,
	BinFolderId INTEGER,
	BinFileId INTEGER,
	FriendlyName VARCHAR(255),
	DateAdded DATETIME,
	IsActive BIT NOT NULL DEFAULT 0
);
CREATE TABLE BinFileComment (
	BinFileCommentId INTEGER PRIMARY KEY AUTOINCREMENT,
	BinFileId INTEGER,
	BinFileComment VARCHAR(255),
	DateAdded DATETIME,
	CommentMadeBy VARCHAR(255)
);
CREATE TABLE BinFileDuplicate (
	MapId INTEGER PRIMARY KEY AUTOINCREMENT,
	BinFileId INTEGER,
	DuplicateId INTEGER,
	LevelId INTEGER,
	SessionId INTEGER,
	BinActionId INTEGER,
	BinActionDate DATETIME
);
CREATE TABLE BinLevel (
	BinLevelId INTEGER PRIMARY KEY AUTOINCREMENT,
	LevelName VARCHAR(255)
);
CREATE TABLE UserPreference (
	UserPreferenceId INTEGER PRIMARY KEY AUTOINCREMENT,
	UserPreferenceKey VARCHAR(255),
	UserPreferenceValue VARCHAR(255)
);
CREATE TABLE BinAction (
	BinActionId INTEGER PRIMARY KEY AUTOINCREMENT,
	BinActionName VARCHAR(255)
);
CREATE TABLE BotSession (
	SessionId INTEGER PRIMARY KEY AUTOINCREMENT,
	SessionDate DATETIME,
	SessionMaxLevelId INTEGER,
	CurrentLevelId INTEGER,
	CurrentBinFileId INTEGER,
	SessionCompleted BIT NOT NULL DEFAULT 0
);
