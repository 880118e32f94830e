-- INDUSTRY_DETAIL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CustomerRegisterFormatGL.aspx.cs, PolicyActivationReportGL.aspx.cs, uwSheetReport.aspx.cs, CommonParamsGLASService.ClientsAndBenefits.cs and 1 more
create table industry_detail_t (
    org_id              numeric,
    active              varchar,
    description         varchar,
    detail_code         numeric,
    group_code          numeric,
    occupational_class  numeric
);
