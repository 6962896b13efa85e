-- The database of the financial-statement check (CWBBTJ) on SQLite: the tables it reads and writes,
-- and their configuration: one report that SJCJ collects (a balance sheet), one check item over it, the year's tolerance.
create table t_pz_xtcs (etaxpath text);
create table BBPZ_ZB (JCDL text, BB_LX text, DQ_LX text);
create table BBPZ_FB (JCDL text, BB_LX text, BBLX integer, BB_DM text, BBDM_MC text, BQ text);
create table BBPZ_MX (JCDL text, BB_LX text, BB_DM text, SJJD text, SJJD_MC text, HJBZ integer, ZDBZ integer);
create table BBDR_XXB (NSRNM text, SSQQ integer, SSQZ integer, BB_LX text, BB_DM text, BB_MC text, JCDL text);
create table BBSJ_XXB (NSRNM text, SSQQ integer, SSQZ integer, BB_LX text, BB_DM text, JZ_MC text, JZ_VALUE numeric, HC text, HJBZ integer, ZDBZ integer, JCDL text);
create table t_jc_cwbb_xmdm (XMDM integer, XMMC text, BB_LX integer, PZ_ND integer, ORD1 integer);
create table t_jc_cwbb_pzb (XMDM integer, BB_LX integer, BB_DM text, SBBHC text, JSGX integer, SIGN_BZ integer, PZ_ND integer);
create table bbpz_ce (ND integer, CE numeric);

-- Report CWBB (in the declaration file's name), read as a report (DQ_LX 1): its balance sheet ZCFZB.
insert into BBPZ_ZB values ('gn001', 'CWBB', '1');
insert into BBPZ_FB values ('gn001', 'CWBB', 1, 'ZCFZB', '资产负债表', null);
-- SJJD: the node to find | its text | the value node beside it | - | the row node beside it; ZDBZ 1 opening, 2 closing figure.
insert into BBPZ_MX values ('gn001', 'CWBB', 'ZCFZB', 'XMMC|资产总计|QCS|-|HC', '资产总计', 1, 1);
insert into BBPZ_MX values ('gn001', 'CWBB', 'ZCFZB', 'XMMC|资产总计|QMS|-|HC', '资产总计', 1, 2);
insert into BBPZ_MX values ('gn001', 'CWBB', 'ZCFZB', 'XMMC|负债合计|QCS|-|HC', '负债合计', 1, 1);
insert into BBPZ_MX values ('gn001', 'CWBB', 'ZCFZB', 'XMMC|负债合计|QMS|-|HC', '负债合计', 1, 2);
insert into BBPZ_MX values ('gn001', 'CWBB', 'ZCFZB', 'XMMC|所有者权益合计|QCS|-|HC', '所有者权益合计', 1, 1);
insert into BBPZ_MX values ('gn001', 'CWBB', 'ZCFZB', 'XMMC|所有者权益合计|QMS|-|HC', '所有者权益合计', 1, 2);

-- Check item 1 for 2026: row 1 - row 2 - row 3 must be 0 (SIGN_BZ 0: its absolute value within the tolerance).
insert into t_jc_cwbb_xmdm values (1, '资产总计=负债合计+所有者权益合计', 1, 2026, 1);
insert into t_jc_cwbb_pzb values (1, 1, 'ZCFZB', '1', 1, 0, 2026);
insert into t_jc_cwbb_pzb values (1, 1, 'ZCFZB', '2', -1, 0, 2026);
insert into t_jc_cwbb_pzb values (1, 1, 'ZCFZB', '3', -1, 0, 2026);
insert into bbpz_ce values (2026, 0.01);
