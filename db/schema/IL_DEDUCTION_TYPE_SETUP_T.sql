-- IL_DEDUCTION_TYPE_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.cs, ZealUploadUtilityService.UnderwritingSetups.cs, ProposalEntryService.CloneAndCharges.cs
create table il_deduction_type_setup_t (
    org_id               numeric,
    active               varchar,
    deduction_type_code  numeric,
    description          varchar,
    created_by           varchar,
    creation_date        timestamp(0)
);
