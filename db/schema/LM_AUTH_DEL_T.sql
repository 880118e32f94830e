-- LM_AUTH_DEL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AuthorityDelegationService.cs
create table lm_auth_del_t (
    org_id      numeric,
    from_date   timestamp(0),
    from_emp    varchar,
    to_date     timestamp(0),
    to_emp      varchar,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0)
);
