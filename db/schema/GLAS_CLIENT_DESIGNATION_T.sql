-- GLAS_CLIENT_DESIGNATION_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ListOfCmViewer.aspx.cs, uwSheetReport.aspx.cs, ClaimProcessingService.InsuredBenefits.cs, ClaimRegistrationService.cs and 2 more
create table glas_client_designation_t (
    org_id            numeric,
    active            varchar,
    category_code     numeric,
    client_code       numeric,
    designation_code  varchar,
    designation_desc  varchar
);
