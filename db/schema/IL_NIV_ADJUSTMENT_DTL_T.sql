-- IL_NIV_ADJUSTMENT_DTL_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: DB.cs, DBServiceChildUnitNAVAdjustmentEntryIL.cs, UnitNAVAdjustmentEntryILService.cs
create table il_niv_adjustment_dtl_t (
    org_id           numeric,
    branch_id        numeric,
    allocation_type  numeric,
    fund_code        numeric,
    niv_amount       numeric,
    niv_units        numeric,
    process_id       numeric,
    created_by       varchar,
    creation_date    timestamp(0)
);
