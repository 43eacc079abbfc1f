-- Stand-in for the order-management system's database: the clients' available balances.
CREATE TABLE ClientBalance (ClientId TEXT, GroupId TEXT, BalanceType INTEGER, AvailableBalance REAL);
INSERT INTO ClientBalance VALUES ('C1', 'G1', 2, 25000.5), ('C1', 'G1', 1, 100), ('C2', 'G1', 2, 7000);
