-- Stand-in for the ZRRS tax client's Access database mission.mdb, made as a SQLite file (read through stubs/OleDb):
-- its user action log and its list of installed software; @ETAX@ is replaced by the eTax@SH folder.
create table t_xx_yhxw (username text, yhxw text, czsj text, czby text, flag text);
create table T_system_software (sname text, spath text, flag text);
insert into T_system_software values ('Dzsb.Qyd.Shell.exe', 'C:\eTax@SH.old\', '0');
insert into T_system_software values ('Dzsb.Qyd.Shell.exe', '@ETAX@', '1');
