-- PF_RISK_PROF_QUESTION_SETUP_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ApplicationFormVELMEBEX.aspx.cs, CheckList.aspx.cs, ReportForWebFormChildProposal.cs, ProposalReportGBA.aspx.cs and 8 more
create table pf_risk_prof_question_setup_t (
    org_id                  numeric,
    application_id          varchar,
    active                  varchar,
    child_question_id       varchar,
    child_question_on       varchar,
    db_feild_name           varchar,
    display_order           numeric,
    maximum_score           numeric,
    other_language_desc     varchar,
    question_desc           varchar,
    question_display_type   varchar,
    question_id             numeric,
    question_type           varchar,
    remarks_on              varchar,
    risk_profile_factor_id  numeric,
    sub_standard_on         varchar,
    valueset_id             numeric,
    create_date             timestamp(0)
);
