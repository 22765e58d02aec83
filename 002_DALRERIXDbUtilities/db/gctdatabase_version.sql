-- Version schema that DatabaseVersion.CorrectDbVersion reads: one row per database, with the row class's columns.
CREATE DATABASE IF NOT EXISTS gctdatabase_version;
USE gctdatabase_version;
CREATE TABLE IF NOT EXISTS gctprodversion (
  DatabaseServerIP VARCHAR(45) NOT NULL,
  DatabaseName VARCHAR(64) NOT NULL,
  DataBaseVersion VARCHAR(32) NOT NULL,
  DateVerionedUtc INT NOT NULL,
  DalrerixDbCoreVersion VARCHAR(32) NOT NULL,
  DalrerixDbDataVersion VARCHAR(32) NOT NULL
);
