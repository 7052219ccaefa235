-- myAccount tables (T-SQL) and sample rows; see README for the sample users and their sids
create table [user] (
    userid bigint primary key,
    siteid bigint not null,
    username nvarchar(50) not null,
    managerlvl nvarchar(2) not null,
    sid nvarchar(50) not null,
    MaxPerPage_Default bigint not null default 10,
    IsCheckSite bigint not null default 0,
    lastaction nvarchar(50) null,
    lasttime datetime null
);
create table [class] (
    classid bigint primary key,
    userid bigint not null,
    typeid bigint not null,
    classname nvarchar(50) not null,
    adminusername nvarchar(50) not null default '',
    introduce nvarchar(500) not null default '',
    sitedowntip nvarchar(500) not null default '',
    ismodel bigint not null default 0,
    total bigint not null default 0
);
create table [systype] (
    typeid bigint primary key,
    typepath nvarchar(100) not null
);
create table [wap_myAccount] (
    id bigint identity(1,1) primary key,
    siteid bigint not null,
    userid bigint not null,
    book_classid bigint not null,
    toType bigint not null,
    money decimal(18,2) not null,
    remark nvarchar(200) not null default '',
    payTime bigint not null,
    addTime datetime not null,
    ischeck bigint not null default 0
);
insert into [systype] (typeid, typepath) values (1, 'myAccount/index.aspx'), (2, 'bbs/index.aspx');
insert into [user] (userid, siteid, username, managerlvl, sid, MaxPerPage_Default, IsCheckSite) values
    (1000, 1000, 'owner1000', '01', 'sid1000', 10, 0),
    (2000, 2000, 'owner2000', '01', 'sid2000', 10, 0),
    (1, 1000, 'admin', '00', 'sid1', 10, 0),
    (1001, 1000, 'manager1001', '02', 'sid1001', 10, 0),
    (1002, 1000, 'zhang', '04', 'sid1002', 10, 0),
    (1003, 1000, 'li', '04', 'sid1003', 10, 0);
insert into [class] (classid, userid, typeid, classname, adminusername, ismodel) values
    (101, 1000, 1, N'家庭账本', 'zhang', 0),
    (102, 1000, 1, N'个人账本', '', 3),
    (103, 1000, 2, N'论坛', '', 0),
    (201, 2000, 1, N'公司账本', '', 0),
    (202, 2000, 1, N'旅行账本', '', 0);
insert into [wap_myAccount] (siteid, userid, book_classid, toType, money, remark, payTime, addTime, ischeck) values
    (1000, 1002, 101, 1, 5000.00, N'工资', 20261201, '2026-12-01 09:00:00', 0),
    (1000, 1002, 101, 0, -35.50, N'午饭', 20261202, '2026-12-02 12:30:00', 0),
    (1000, 1003, 102, 0, -120.00, N'书', 20261203, '2026-12-03 18:00:00', 1),
    (2000, 2000, 201, 1, 800.00, N'稿费', 20261204, '2026-12-04 10:00:00', 0),
    (2000, 2000, 202, 0, -66.60, N'车票', 20261205, '2026-12-05 08:15:00', 0);
