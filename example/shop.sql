-- The example shop's database (SQLite, for the stand-in SQL Server): Exported = 0 marks the
-- orders that are not yet exported.
DROP TABLE IF EXISTS OrderItems;
DROP TABLE IF EXISTS Orders;
DROP TABLE IF EXISTS Customers;
CREATE TABLE Customers (CustomerID INTEGER PRIMARY KEY, Company TEXT, Contact TEXT, Street TEXT, Town TEXT, PostCode TEXT, Email TEXT, Newsletter TEXT);
CREATE TABLE Orders (OrderID INTEGER PRIMARY KEY, CustomerID INTEGER, OrderDate TEXT, Channel TEXT, Status TEXT, Shipping REAL, Exported INTEGER NOT NULL DEFAULT 0);
CREATE TABLE OrderItems (ItemID INTEGER PRIMARY KEY, OrderID INTEGER, Sku TEXT, Title TEXT, Qty INTEGER, UnitPrice REAL);
INSERT INTO Customers VALUES
  (1, 'Smith & Sons', 'Ann Smith', '1 High St', 'Leeds', 'LS1 2AB', 'ann@smith.example', 'Yes'),
  (2, 'Brown Ltd', 'Bob Brown', '2 Mill Rd', 'York', 'YO1 3CD', 'bob@brown.example', 'No'),
  (3, 'Green Cafe', 'Cy Green', '3 Park Ln', 'Hull', 'HU1 4EF', 'cy@green.example', '');
INSERT INTO Orders VALUES
  (101, 1, '2024-05-01 10:30:00', 'Web', 'Paid', 4.95, 0),
  (102, 2, '2024-05-02 11:00:00', 'Phone', 'Paid', 0, 0),
  (103, 1, '2024-04-20 09:15:00', 'Web', 'Paid', 4.95, 1),
  (104, 3, '2024-05-03 16:45:00', 'Web', 'Pending', 2.5, 0),
  (105, 3, '2024-05-04 08:00:00', 'Web', 'Paid', 2.5, 0);
INSERT INTO OrderItems VALUES
  (1, 101, 'TEA-01', 'Breakfast Tea', 2, 3.5),
  (2, 101, 'MUG-02', 'Mug', 1, 6),
  (3, 102, 'TEA-01', 'Breakfast Tea', 10, 3.5),
  (4, 103, 'CUP-03', 'Cup & Saucer', 4, 8.25),
  (5, 104, 'MUG-02', 'Mug', 6, 6),
  (6, 105, 'CUP-03', 'Cup & Saucer', 1, 8.25);
