-- JOBS: the HCM job list (CommonParamsHRMSService.GetJob: select j.*, 'JO-100' || j.jobid from Jobs j where ORG_ID=:ORG_ID order by Name).
create table jobs (
    org_id  numeric,
    jobid   numeric,
    name    varchar,
    datefrom  timestamp(0),
    dateto  timestamp(0),
    created_by  varchar,
    creation_date  timestamp(0),
    last_updated_by  varchar,
    last_update_date  timestamp(0)
);
