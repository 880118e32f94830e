-- INDUSTRY_GROUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CustomerRegisterFormatGL.aspx.cs, PolicyActivationReportGL.aspx.cs, uwSheetReport.aspx.cs, CommonParamsGLASService.ClientsAndBenefits.cs and 2 more
create table industry_group_t (
    org_id       numeric,
    description  varchar,
    group_code   numeric,
    active       varchar,
    created_by   varchar,
    creation_date  timestamp(0)
);
