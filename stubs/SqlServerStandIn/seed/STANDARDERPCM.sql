-- Demo install, company catalog STANDARDERPCM (run by the SQL Server stand-in when STANDARDERPCM.db is made).
-- The login form lists CMPNAME of the companies whose SLNO is not 1000 or 2000.
CREATE TABLE CMPDETAILS (SLNO int, CMPNAME nvarchar(100));
INSERT INTO CMPDETAILS (SLNO, CMPNAME) VALUES (1, 'Demo Trading LLC');
INSERT INTO CMPDETAILS (SLNO, CMPNAME) VALUES (2, 'Demo Contracting Co');
INSERT INTO CMPDETAILS (SLNO, CMPNAME) VALUES (3, 'Demo Services Est');
INSERT INTO CMPDETAILS (SLNO, CMPNAME) VALUES (1000, 'Template Company');
INSERT INTO CMPDETAILS (SLNO, CMPNAME) VALUES (2000, 'Closed Company');
