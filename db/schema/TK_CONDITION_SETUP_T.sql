-- TK_CONDITION_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CheckList.aspx.cs, FenleRex.WelneLix.Reports.DocProposalReport.DocProposalReport.aspx.cs, RenewalEndorsementLetter.aspx.cs, ClaimProcessingService.ClaimBenefits.cs and 6 more
create table tk_condition_setup_t (
    org_id             numeric,
    cn_code            numeric,
    cn_desc            varchar,
    cn_text_policy     varchar,
    cn_text_quotation  varchar,
    active             varchar,
    print_order        varchar,
    created_by         varchar,
    creation_date      timestamp(0)
);
