-- GL_BANK_BRANCH_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ApplicationFormVELMEBEX.aspx.cs, BulkPrintGL.aspx.cs, BulkPROR.aspx.cs, BulkORReport.aspx.cs and 15 more
create table gl_bank_branch_setup_t (
    org_id          numeric,
    bank_code       varchar,
    branch_address  varchar,
    branch_code     varchar,
    branch_name     varchar,
    branch_type     varchar,
    city            varchar,
    contact_number  varchar,
    contact_person  varchar,
    country         numeric,
    email           varchar,
    fax_number      varchar,
    state           numeric,
    created_by      varchar,
    creation_date   timestamp(0)
);
