-- REC_ASSESSMENT_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsGLASService.AgentsAndProducts.cs, AssessmentService.cs
create table rec_assessment_t (
    org_id           numeric,
    assessment_id    numeric,
    assessment_name  varchar,
    type             varchar
);
