-- IL_UNDWT_PROCESS_TYPE_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CNICInquiryService.cs, PMDInquiryService.cs, ProposalEntryService.HoldReleaseAndCBC.cs, ProposalEntryService.cs and 1 more
create table il_undwt_process_type_setup_t (
    org_id           numeric,
    process_type_id  numeric,
    cbc_tag          varchar,
    process_type_desc varchar
);
