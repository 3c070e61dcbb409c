CREATE TABLE Orders (Id INTEGER PRIMARY KEY, OrderStatus TEXT);
INSERT INTO Orders VALUES (1, 'Shipped'), (2, 'Processing'), (3, 'Delivered');
