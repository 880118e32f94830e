-- Branches of a user. USERID holds the user NAME here (compared with upper()).
create table sm_user_branch_mapping_t (
    org_id     numeric,
    branch_id  numeric,
    userid     varchar,
    -- columns the rest of the code names (generated from its SQL)
    created_by     varchar,
    creation_date  timestamp(0),
    user_type      varchar
);
