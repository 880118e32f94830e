-- Individual Life (application 13), the jobs besides the proposal chain: setup rows they read.
-- Agency types of a commission cycle (IL_DOC_COMMISSION_CYCLE_T.AGENCY_TYPE; the commission cycle inquiry joins
-- GEN_PARAM_SETUPHD_T 'AGENCY TYPE' of the application it is given): P primary, O overriding.
insert into gen_param_setuphd_t (org_id, application_id, setup_id, setup_name, active)
select 1, 13, coalesce((select max(setup_id) from gen_param_setuphd_t where org_id = 1 and application_id = 13), 0) + 1, 'AGENCY TYPE', 'Y'
 where not exists (select 1 from gen_param_setuphd_t where org_id = 1 and application_id = 13 and setup_name = 'AGENCY TYPE');
insert into gen_param_setup_dtl_t (org_id, application_id, setup_id, code, abbreviation, description, active, display_order, default_tag)
select 1, 13, h.setup_id, v.n, v.abbr, v.descr, 'Y', v.n, case when v.n = 1 then 'Y' else 'N' end
  from gen_param_setuphd_t h, (values (1, 'P', 'Primary'), (2, 'O', 'Overriding')) v(n, abbr, descr)
 where h.org_id = 1 and h.application_id = 13 and h.setup_name = 'AGENCY TYPE'
   and not exists (select 1 from gen_param_setup_dtl_t d where d.org_id = 1 and d.application_id = 13 and d.setup_id = h.setup_id and d.abbreviation = v.abbr);
