-- 仪器预约系统 数据库结构 (SQL Server)
CREATE TABLE N25175_Admin (
    a_id uniqueidentifier NOT NULL PRIMARY KEY,
    a_user nvarchar(50) NOT NULL DEFAULT '',
    a_pass nvarchar(100) NULL,
    a_name nvarchar(50) NULL,
    a_index int NOT NULL DEFAULT 0,
    a_cdate datetime NULL,
    a_udate datetime NULL,
    a_islogin bit NOT NULL DEFAULT 0,
    a_note nvarchar(100) NULL,
    a_isAdmin bit NULL
);
CREATE TABLE N25175_Bespeak (
    b_id uniqueidentifier NOT NULL PRIMARY KEY,
    b_uid uniqueidentifier NULL,
    b_iid uniqueidentifier NULL,
    b_tid uniqueidentifier NULL,
    b_start datetime NULL,
    b_end datetime NULL,
    b_index int NOT NULL DEFAULT 0,
    b_testContent nvarchar(100) NULL,
    b_testNumber nvarchar(50) NULL,
    b_cdate datetime NULL,
    b_udate datetime NULL,
    b_note nvarchar(100) NULL
);
CREATE TABLE N25175_Config (
    cg_id int NOT NULL PRIMARY KEY,
    cg_value nvarchar(100) NULL,
    cg_note nvarchar(50) NULL,
    cg_cdate datetime NULL
);
CREATE TABLE N25175_Instrument (
    i_id uniqueidentifier NOT NULL PRIMARY KEY,
    i_name nvarchar(50) NOT NULL DEFAULT '',
    i_use bit NOT NULL DEFAULT 0,
    i_sort int NOT NULL DEFAULT 0,
    i_index int NOT NULL DEFAULT 0,
    i_cdate datetime NULL,
    i_udate datetime NULL,
    i_staedate int NOT NULL DEFAULT 0
);
CREATE TABLE N25175_Notice (
    n_id uniqueidentifier NOT NULL PRIMARY KEY,
    n_title nvarchar(100) NOT NULL DEFAULT '',
    n_content text NULL,
    n_sort int NOT NULL DEFAULT 0,
    n_index int NOT NULL DEFAULT 0,
    n_cdate datetime NULL,
    n_udate datetime NULL
);
CREATE TABLE N25175_TheSampleRod (
    t_id uniqueidentifier NOT NULL PRIMARY KEY,
    t_name nvarchar(50) NOT NULL DEFAULT '',
    t_use bit NOT NULL DEFAULT 0,
    t_sort int NOT NULL DEFAULT 0,
    t_index int NOT NULL DEFAULT 0,
    t_cdate datetime NULL,
    t_udate datetime NULL
);
CREATE TABLE N25175_Time (
    te_id uniqueidentifier NOT NULL PRIMARY KEY,
    te_iid uniqueidentifier NULL,
    te_index int NOT NULL DEFAULT 0,
    te_start datetime NULL,
    te_end datetime NULL,
    te_cdate datetime NULL,
    te_udate datetime NULL
);
CREATE TABLE N25175_User (
    u_id uniqueidentifier NOT NULL PRIMARY KEY,
    u_name nvarchar(50) NULL,
    u_user nvarchar(50) NOT NULL DEFAULT '',
    u_pass nvarchar(50) NULL,
    u_index int NOT NULL DEFAULT 0,
    u_islogin bit NOT NULL DEFAULT 0,
    u_note nvarchar(100) NULL,
    u_cdate datetime NULL,
    u_udate datetime NULL,
    u_email nvarchar(100) NULL
);
CREATE TABLE N25175_User_Instrument (
    ui_id uniqueidentifier NOT NULL PRIMARY KEY,
    ui_uid uniqueidentifier NULL,
    ui_iid uniqueidentifier NULL,
    ui_sort int NOT NULL DEFAULT 0,
    ui_cdate datetime NULL,
    ui_number int NOT NULL DEFAULT 0
);
CREATE TABLE N25175_Voltage (
    v_id uniqueidentifier NOT NULL PRIMARY KEY,
    v_iid uniqueidentifier NULL,
    v_voltage nvarchar(50) NULL,
    v_index int NOT NULL DEFAULT 0,
    v_start datetime NULL,
    v_end datetime NULL,
    v_cdate datetime NULL,
    v_udate datetime NULL
);
