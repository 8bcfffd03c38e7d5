-- Company catalog picked by the marker file STANDARDERPCMB.txt.
CREATE TABLE CMPDETAILS (SLNO int, CMPNAME nvarchar(100));
INSERT INTO CMPDETAILS (SLNO, CMPNAME) VALUES (1, 'Branch B Trading');
