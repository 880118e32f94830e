-- GLAS_CLIENT_EMP_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.ClientsAndBenefits.cs, DBServiceChildEmployeeDetail.cs, ZealUploadUtilityService.AccountsClientsOccupations.cs
create table glas_client_emp_dtl_t (
    org_id            numeric,
    client_code       numeric,
    cnic_expiry_date  timestamp(0),
    cnic_issue_date   timestamp(0),
    cnic_no           varchar,
    emp_designation   varchar,
    emp_det_code      numeric,
    emp_dob           timestamp(0),
    emp_father_name   varchar,
    emp_gender        varchar,
    emp_name          varchar,
    emp_nationality   varchar,
    emp_number        varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
