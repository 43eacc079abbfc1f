-- Sample data for trying the site and for the tests: C1 trades through the order-management system, C2 does not.
INSERT INTO Scheme VALUES ('S1', 'A1', 'Growth Fund', 5000), ('S2', 'A2', 'Liquid Fund', 1000);
INSERT INTO Client VALUES ('C1', 'G1', 1), ('C2', 'G1', 0), ('C3', 'G2', 0);
INSERT INTO ClientFolio VALUES ('C1', 'G1', 'A1', 'F11'), ('C1', 'G1', 'A1', 'F12'), ('C2', 'G1', 'A1', 'F21');
