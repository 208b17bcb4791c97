-- The northwind database that the program reads, in SQL that SQLite runs.
CREATE TABLE employees (
	employeeid int PRIMARY KEY,
	firstname nvarchar(10),
	lastname nvarchar(20),
	title nvarchar(30),
	notes ntext
);

CREATE TABLE orders (
	orderid int PRIMARY KEY,
	employeeid int REFERENCES employees (employeeid),
	orderdate datetime
);

INSERT INTO employees VALUES (1, 'Anna', 'Berg', 'Sales Representative', NULL);
INSERT INTO employees VALUES (2, 'Carl', 'Dahl', 'Sales Manager', 'Joined in 1992.');
INSERT INTO employees VALUES (3, 'Eva', 'Falk', 'Inside Sales Coordinator', 'Speaks French.');

INSERT INTO orders VALUES (10400, 1, '1997-12-30');
INSERT INTO orders VALUES (10808, 1, '1998-01-05');
INSERT INTO orders VALUES (10809, 2, '1998-02-11');
INSERT INTO orders VALUES (10810, 3, '1998-03-20');
