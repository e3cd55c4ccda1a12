create table helpdesk_svr (friendname nvarchar(100), ip nvarchar(50), isalert int);
create table helpdesk_mail (mailfrom nvarchar(200), subject nvarchar(500), body ntext, receivetime datetime);
