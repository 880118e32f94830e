-- IL_ACTIVITY_DOCUMENT_REQ_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: ILClaimProcessingService.cs
create table il_activity_document_req_t (
    org_id          numeric,
    application_id  varchar,
    activity_id     varchar
);
