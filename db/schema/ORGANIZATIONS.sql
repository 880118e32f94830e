-- ORGANIZATIONS: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AttendanceReport.rdlc.aspx.cs, HRMSLetterPage.aspx.cs, Salary.aspx.cs, HRViewService.cs and 11 more
create table organizations (
    org_id                numeric,
    active                varchar,
    address               varchar,
    datefrom              timestamp(0),
    dateto                timestamp(0),
    email                 varchar,
    extension             varchar,
    locationid            varchar,
    ntn                   varchar,
    organizationid        numeric,
    organizationname      varchar,
    organizationtype      numeric,
    parentorganizationid  numeric,
    phone_num             varchar,
    salestaxno            varchar,
    created_by            varchar,
    creation_date         timestamp(0),
    last_updated_by       varchar,
    last_update_date      timestamp(0)
);
