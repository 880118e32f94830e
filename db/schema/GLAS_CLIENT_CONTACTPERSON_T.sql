-- GLAS_CLIENT_CONTACTPERSON_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ClaimRegisterPivotGrid.aspx.cs, AMLLetter.aspx.cs, AMLLetterWelcome.aspx.cs, AMLLetterNew.aspx.cs and 41 more
create table glas_client_contactperson_t (
    org_id         numeric,
    bus_unit_code  numeric,
    category       varchar,
    client_code    numeric,
    contact_name   varchar,
    contact_type   varchar,
    designation    varchar,
    email          varchar,
    landline_no    varchar,
    mobile_no      varchar,
    title_name     numeric
);
