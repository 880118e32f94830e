-- AM_PARTNER_REFREE_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ApplicationFormVELMEBEX.aspx.cs, ProposalReportGBA.aspx.cs, CommonParamsService.cs, ZealUploadUtilityService.BulkPRAndChecks.cs and 1 more
-- Key: ZealUploadUtilityService.UploadPartnerReferee appends uploaded referees and reports a duplicate (ORA-00001,
-- "Record Already Exists") by partner and employee id.
create table am_partner_refree_t (
    org_id      numeric,
    emp_id      varchar,
    emp_name    varchar,
    partner_id  numeric,
    primary key (org_id, partner_id, emp_id),
    created_by  varchar,
    creation_date  timestamp(0)
);
