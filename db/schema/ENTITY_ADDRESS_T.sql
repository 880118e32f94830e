-- ENTITY_ADDRESS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, AMReport.aspx.cs, AMLLetter.aspx.cs, AMLLetterWelcome.aspx.cs and 56 more
create table entity_address_t (
    org_id         numeric,
    address1       varchar,
    address2       varchar,
    address_type   varchar,
    building       varchar,
    city_code      numeric,
    country_code   varchar,
    email          varchar,
    entity_code    numeric,
    entity_type    varchar,
    fax1           varchar,
    fax2           varchar,
    home_phone     varchar,
    house_no       varchar,
    mobile_phone   varchar,
    office_phone   varchar,
    phone1         varchar,
    phone2         varchar,
    serial_no      numeric,
    state_code     numeric,
    unit_no        varchar,
    website        varchar,
    zip_code       varchar,
    created_by     varchar,
    creation_date  timestamp(0)
);
