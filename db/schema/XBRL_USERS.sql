-- XBRL_USERS: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UserService.cs
create table xbrl_users (
    clientcode     varchar,
    contactno      varchar,
    countrycode    varchar,
    email          varchar,
    firstname      varchar,
    lastname       varchar,
    password       varchar,
    username       varchar,
    userrole       varchar,
    creation_date  timestamp(0)
);
