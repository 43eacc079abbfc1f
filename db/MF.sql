CREATE TABLE Scheme (SchemeCode TEXT PRIMARY KEY, AMCCode TEXT, SchemeName TEXT, MinPurchaseAmount REAL);
CREATE TABLE Client (UserId TEXT, GroupId TEXT, LoginThruOdin INTEGER, PRIMARY KEY (UserId, GroupId));
CREATE TABLE ClientFolio (UserId TEXT, GroupId TEXT, AMCCode TEXT, FolioNo TEXT);
CREATE TABLE MFTransaction (TransactionNo INTEGER PRIMARY KEY AUTOINCREMENT, TransactionType TEXT, SubTransactionType TEXT,
    UserId TEXT, GroupId TEXT, SchemeCode TEXT, AMCCode TEXT, FolioNo TEXT, AllocationMode TEXT, Amount REAL, Status TEXT);
