INSERT INTO customer (id, name) VALUES (1, 'First customer') ON CONFLICT (id) DO NOTHING
GO
INSERT INTO orders (id, customer_id, amount) VALUES (1, 1, 10.50) ON CONFLICT (id) DO NOTHING
GO
