-- ELEMENTSETDETAIL: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DBServiceChildElementSetSetup.cs, EmployeeElementsService.cs
create table elementsetdetail (
    org_id        numeric,
    elementid     varchar,
    elementsetid  numeric,
    created_by       varchar,
    creation_date    timestamp(0),
    last_updated_by  varchar,
    last_update_date timestamp(0),
    elementsetdetailid numeric
);
