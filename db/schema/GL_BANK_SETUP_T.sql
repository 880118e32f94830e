-- GL_BANK_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: AMReport.aspx.cs, ApplicationFormVELMEBEX.aspx.cs, BulkPrintGL.aspx.cs, BulkPROR.aspx.cs and 23 more
create table gl_bank_setup_t (
    org_id        numeric,
    abbreviation  varchar,
    bank_code     numeric,
    bank_name     varchar,
    bank_type     varchar,
    created_by    varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0),
    email          varchar,
    fax_number     varchar,
    contact_number  varchar
);
