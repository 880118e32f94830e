-- Organisations of a user. USERID holds the user NAME here (compared with upper()).
create table sm_user_org_mapping_t (
    org_id  numeric,
    userid  varchar
);
