-- GL_FISCAL_YEAR_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs, DBServiceChildFiscalYearSetup.cs, GLService.cs, ReportsService.Illustrations.cs and 1 more
create table gl_fiscal_year_setup_t (
    org_id         numeric,
    date_from      timestamp(0),
    date_to        timestamp(0),
    default_tag    varchar,
    fiscal_year    varchar,
    year_end_flag  varchar,
    created_by     varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
