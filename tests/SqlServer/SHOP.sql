-- The shop catalog of the tests (run by the SQL Server stand-in when SHOP.db is made): two tables with primary
-- keys, a foreign key between them, an identity column (AUTOINCREMENT, SQLite's IDENTITY) and a few rows.
CREATE TABLE Customers (CustomerID int NOT NULL PRIMARY KEY, Name nvarchar(40) NOT NULL, City nvarchar(30));
CREATE TABLE Orders (OrderID INTEGER PRIMARY KEY AUTOINCREMENT, CustomerID int NOT NULL REFERENCES Customers (CustomerID), Amount float);
INSERT INTO Customers (CustomerID, Name, City) VALUES (1, 'Ann', 'Paris');
INSERT INTO Customers (CustomerID, Name, City) VALUES (2, 'Bob', 'Berlin');
INSERT INTO Customers (CustomerID, Name, City) VALUES (3, 'Cid', 'Rome');
INSERT INTO Orders (CustomerID, Amount) VALUES (1, 100.5);
INSERT INTO Orders (CustomerID, Amount) VALUES (1, 20);
INSERT INTO Orders (CustomerID, Amount) VALUES (2, 55);
INSERT INTO Orders (CustomerID, Amount) VALUES (3, 10);
