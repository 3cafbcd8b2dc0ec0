-- The strings of one language, none translated yet: each key falls back to the first language (en).
CREATE TABLE strings ( id TEXT PRIMARY KEY, value TEXT );
