-- POSITION: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: HRMSLetterPage.aspx.cs, Salary.aspx.cs, CandidateService.cs, CommonParamsHRMSService.cs and 10 more
create table position (
    org_id               numeric,
    enforced             varchar,
    excludenoticeperiod  varchar,
    fromdate             timestamp(0),
    graderange           varchar,
    hod                  varchar,
    jobid                varchar,
    locationid           varchar,
    organizationid       varchar,
    permanent            varchar,
    positioncount        numeric,
    positionid           varchar,
    positionname         varchar,
    positiontype         varchar,
    startdate            timestamp(0),
    status               varchar,
    todate               timestamp(0),
    created_by           varchar,
    creation_date        timestamp(0),
    last_updated_by      varchar,
    last_update_date     timestamp(0)
);
