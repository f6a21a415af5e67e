-- Example database for the SQL Server stand-in: one case of each thing the checks look for.
CREATE TABLE dbo.Customers (
  CustomerID int IDENTITY(1,1) NOT NULL PRIMARY KEY CLUSTERED,
  Name varchar(50) NOT NULL,
  AccountCode varchar(10) NULL,
  State char(2) NULL,
  Active bit NOT NULL,
  Joined datetime NULL,
  Preferred varchar(1) NULL
)
CREATE TABLE [dbo].[Products] (
  [ProductID] int NOT NULL,
  [Name] varchar(50) NOT NULL,
  [Price] decimal(10,2) NULL,
  CONSTRAINT [PK_Products] PRIMARY KEY CLUSTERED ([ProductID] ASC)
)
CREATE TABLE Suppliers (
  SupplierID int IDENTITY(1,1) NOT NULL CONSTRAINT PK_Suppliers PRIMARY KEY NONCLUSTERED,
  Name varchar(50) NOT NULL
)
CREATE TABLE Orders (
  OrderID int IDENTITY(1,1) NOT NULL CONSTRAINT PK_Orders PRIMARY KEY,
  CustomerID int NOT NULL CONSTRAINT FK_Orders_Customers REFERENCES Customers(CustomerID),
  Status varchar(10) NOT NULL
)
CREATE NONCLUSTERED INDEX [IX_Orders_CustomerID] ON [dbo].[Orders] ([CustomerID] ASC)
CREATE TABLE OrderLines (
  OrderID int NOT NULL,
  LineNumber int NOT NULL,
  ProductID smallint NOT NULL,
  Quantity int NOT NULL,
  CONSTRAINT PK_OrderLines PRIMARY KEY CLUSTERED (OrderID, LineNumber),
  CONSTRAINT FK_OrderLines_Orders FOREIGN KEY (OrderID) REFERENCES Orders(OrderID),
  CONSTRAINT FK_OrderLines_Products FOREIGN KEY (ProductID) REFERENCES Products(ProductID)
)
CREATE TABLE Employees (
  EmployeeID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  Name varchar(50) NOT NULL,
  DepartmentID int NULL,
  ManagerID int NULL CONSTRAINT FK_Employees_Managers REFERENCES Employees(EmployeeID)
)
CREATE TABLE Departments (
  DepartmentID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  Name varchar(50) NOT NULL,
  HeadEmployeeID int NULL CONSTRAINT FK_Departments_Employees REFERENCES Employees(EmployeeID)
)
CREATE TABLE AuditLog (
  Entry varchar(max) NOT NULL,
  Logged datetime NULL
)
GO
INSERT INTO Customers (Name, AccountCode, State, Active, Joined, Preferred) VALUES
('Acme', '1001', 'TX', 1, '2019-03-01', 'Y'),
('Globex', '1002', 'CA', 1, '2019-07-15', 'N'),
('Initech', '1003', 'NY', 0, '2020-01-20', 'Y'),
('Umbrella', '1004', 'TX', 1, NULL, 'N'),
('Hooli', '1005', 'CA', 1, '2021-05-05', 'N'),
('Vandelay', '1006', 'NY', 0, '2021-11-30', 'Y')
INSERT INTO Products (ProductID, Name, Price) VALUES (1, 'Widget', 2.50), (2, 'Gadget', 10), (3, 'Gizmo', 7.25)
INSERT INTO Suppliers (Name) VALUES ('Northwind'), ('Contoso')
INSERT INTO Orders (CustomerID, Status) VALUES
(1,'Shipped'),(2,'Shipped'),(3,'Closed'),(4,'Open'),(5,'Shipped'),(6,'Shipped'),(1,'Open'),
(2,'Shipped'),(3,'Closed'),(4,'Open'),(5,'Shipped'),(6,'Closed'),(1,'Open'),(2,'Shipped'),
(3,'Closed'),(4,'Shipped'),(5,'Shipped'),(6,'Closed'),(1,'Open'),(2,'Shipped'),(3,'Shipped'),
(4,'Open'),(5,'Shipped'),(6,'Closed'),(1,'Open'),(2,'Shipped'),(3,'Closed'),(4,'Open'),
(5,'Shipped'),(6,'Closed'),(1,'Shipped'),(2,'Shipped'),(3,'Closed'),(4,'Open'),(5,'Shipped'),
(6,'Shipped'),(1,'Open'),(2,'Shipped'),(3,'Closed'),(4,'Open'),(5,'Shipped'),(6,'Closed')
INSERT INTO OrderLines (OrderID, LineNumber, ProductID, Quantity) VALUES
(1, 1, 1, 5), (1, 2, 2, 1), (2, 1, 3, 2), (3, 1, 1, 10)
INSERT INTO Employees (Name, DepartmentID, ManagerID) VALUES ('Ann', 1, NULL), ('Bob', 1, 1), ('Cid', 2, 1)
INSERT INTO Departments (Name, HeadEmployeeID) VALUES ('Sales', 1), ('Support', 3)
INSERT INTO AuditLog (Entry, Logged) VALUES ('Database created', '2021-12-01'), ('Prices updated', NULL)
GO
ALTER TABLE dbo.Employees ADD CONSTRAINT FK_Employees_Departments FOREIGN KEY (DepartmentID) REFERENCES dbo.Departments(DepartmentID)
GO
CREATE PROCEDURE dbo.GetCustomerByCode @Code int AS
SELECT CustomerID, Name FROM Customers WHERE AccountCode = @Code
GO
CREATE PROCEDURE dbo.CloseOpenOrders AS
BEGIN TRAN
WHILE EXISTS (SELECT 1 FROM Orders WHERE Status = 'Open')
  UPDATE TOP (10) Orders SET Status = 'Closed' WHERE Status = 'Open'
COMMIT TRAN
GO
