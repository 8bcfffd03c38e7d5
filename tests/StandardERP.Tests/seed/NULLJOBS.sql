-- A main catalog whose usage counter holds NULL.
CREATE TABLE USERDEPT (DEPTNO int, A_USER nvarchar(50));
CREATE TABLE ASSYS (DEPTNO int, DEPTDESC nvarchar(100));
CREATE TABLE JOBSORDER (JOBS int);
CREATE TABLE COLS (PATTERN nvarchar(50), TOT int, NET int, USED int, RC nvarchar(20));
INSERT INTO JOBSORDER (JOBS) VALUES (NULL);
