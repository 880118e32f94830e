-- Countries of a user (UserService.SaveCountryMapping). USERID holds the user NAME here.
create table user_country_wise (
    userid         varchar,
    country_id     varchar,
    active         varchar,
    created_by     varchar,
    creation_date  timestamp(0)
);
