-- PF_CLIENT_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: UserService.cs
create table pf_client_setup_t (
    active      varchar,
    client_id   numeric,
    userid      numeric
);
