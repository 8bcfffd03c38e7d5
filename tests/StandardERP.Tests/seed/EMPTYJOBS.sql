-- A main catalog whose usage counter has no row.
CREATE TABLE USERDEPT (DEPTNO int, A_USER nvarchar(50));
CREATE TABLE ASSYS (DEPTNO int, DEPTDESC nvarchar(100));
CREATE TABLE JOBSORDER (JOBS int);
CREATE TABLE COLS (PATTERN nvarchar(50), TOT int, NET int, USED int, RC nvarchar(20));
