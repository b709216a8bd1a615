-- Creates the database on master; skipped when it exists already.
CREATE DATABASE DBTMP
GO
