-- IL_BUNDLE_ATTACHEMENT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ReportBundleService.cs, ReportsService.ExcelReports.cs
create table il_bundle_attachement_t (
    org_id           numeric,
    active_tag       varchar,
    app_id           numeric,
    attachment_type  varchar,  -- the ATTACHMENT TYPE setup row's ABBREVIATION (ReportsService.ExcelReports.cs GetAttachmentBundle)
    bundle_id        numeric,
    owner_type       varchar
);
