CREATE TABLE IF NOT EXISTS customer (id int PRIMARY KEY, name varchar(100) COLLATE $DB_COLLATION$)
GO
CREATE TABLE IF NOT EXISTS orders (id int PRIMARY KEY, customer_id int REFERENCES customer(id), amount numeric(10,2))
GO
