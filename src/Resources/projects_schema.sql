CREATE TABLE projects (
    date TEXT,
    client TEXT,
    licenceKeyName TEXT,
    projectName TEXT,
    projectExtension TEXT,
    projectTime INTEGER,
    clientSatisfaction TEXT,
    projectConcepteur TEXT,
    Synced TEXT
);
