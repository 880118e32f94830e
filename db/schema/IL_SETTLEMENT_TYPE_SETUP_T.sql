-- IL_SETTLEMENT_TYPE_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: SettlementEntryGLService.cs, ZealUploadUtilityService.UnderwritingSetups.cs, PMDInquiryGTASService.cs, PMDInquiryService.cs and 5 more
create table il_settlement_type_setup_t (
    org_id             numeric,
    contribution_type  varchar,
    no_of_months       numeric,
    type_code          numeric,
    type_description   varchar,
    zakat_allowed      varchar,
    surrender_allowed  varchar,
    surrender_fee_applicable  varchar,
    active             varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
