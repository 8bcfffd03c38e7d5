-- Demo install, main catalog STANDARDERP (run by the SQL Server stand-in when STANDARDERP.db is made).
-- Users and their departments; ASSYS holds the department names (department 3 has none).
CREATE TABLE USERDEPT (DEPTNO int, A_USER nvarchar(50));
CREATE TABLE ASSYS (DEPTNO int, DEPTDESC nvarchar(100));
INSERT INTO USERDEPT (DEPTNO, A_USER) VALUES (1, 'CLERK');
INSERT INTO USERDEPT (DEPTNO, A_USER) VALUES (2, 'CLERK');
INSERT INTO USERDEPT (DEPTNO, A_USER) VALUES (2, 'STOREKEEPER');
INSERT INTO USERDEPT (DEPTNO, A_USER) VALUES (3, 'STOREKEEPER');
INSERT INTO ASSYS (DEPTNO, DEPTDESC) VALUES (1, 'Accounts');
INSERT INTO ASSYS (DEPTNO, DEPTDESC) VALUES (2, 'Stores');
INSERT INTO ASSYS (DEPTNO, DEPTDESC) VALUES (3, NULL);
-- Usage counter of the licence check: one row; 1234 is the program's fresh-install value.
CREATE TABLE JOBSORDER (JOBS int);
INSERT INTO JOBSORDER (JOBS) VALUES (1234);
-- Licence key row, read by position (pattern, TOT, NET, USED, RC): none, so no install is licensed.
CREATE TABLE COLS (PATTERN nvarchar(50), TOT int, NET int, USED int, RC nvarchar(20));
