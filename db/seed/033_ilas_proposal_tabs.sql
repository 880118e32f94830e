-- The proposal entry screen's tabs (DocIssuance/ProposalEntry.aspx) on plan 1301 of organisation 1: the lookups
-- its selects read and the medical questionnaire whose answers the proposal's lock asks for
-- (PostingServiceILAS.LockDocument: a communication channel in the contact, CHECKLIST_ANSWERS_T of the member).

-- Reserve words the tabs' child classes read (CacheManager.GetReserveWord throws when one is missing): the occupation's
-- income source checks off, the beneficiary's CNIC check on (as BENEFICIARY_CNIC_MANDATORY for the lock).
insert into sm_application_config_t (config_name, config_value)
select w.n, w.v from (values ('VALIDATE_INCOME_SOURCE', 'N'), ('CNIC_MAND_ON_BENEFICIARY', 'Y')) w(n, v)
 where not exists (select 1 from sm_application_config_t c where c.config_name = w.n);

-- General parameters: the contact's communication channel (ILAS application, 13; the code checks E and B for an
-- e-mail) and the address type (the general parameter application, 12; the proposal's address list joins it).

select pg_temp.seed_param(13, 'COMMUNICATION CHANNEL', 'S=SMS|E=E-mail|B=Both', 'Y', false);
select pg_temp.seed_param(12, 'ADDRESS TYPE', '1=Home|2=Office', 'Y', false);
-- The occupation's employer's business and the beneficiary's relations (IL_DOC_BENEFICIARY_T.RELATION_CODE is a
-- number, so the relations' abbreviations are numbers), and the employment class's description.
select pg_temp.seed_param(12, 'NATURE OF BUSINESS', 'SRV=Services|TRD=Trading', 'Y', false);
select pg_temp.seed_param(12, 'RELATION', '1=Spouse|2=Child|3=Parent', 'Y', false);
select pg_temp.seed_param(12, 'TYPE OF EMPLOYMENT', 'SAL=Salaried', 'Y', false);

-- The occupation's lists: one employment class (its id as the income-source check reads it, a number) with one
-- employment type, and one active occupation (GetOccupationData).
insert into employment_class_t (org_id, employment_class, employment_class_id)
select 1, 'SAL', '1' where not exists (select 1 from employment_class_t where org_id = 1);
insert into employment_type_t (org_id, employment_class_id, employment_type, employment_type_id)
select 1, '1', 'Permanent', 1 where not exists (select 1 from employment_type_t where org_id = 1);
insert into glas_occupation_setup_t (org_id, occupation_code, occupation_desc, code, active)
select 1, 1, 'Engineer', 1, 'Y' where not exists (select 1 from glas_occupation_setup_t where org_id = 1);

-- The address's country (the branch's default country), one state and one city of it.
insert into country (country_code, country_desc, default_currency, dialing_code, created_by, creation_date)
select '001', 'Pakistan', 'PKR', '92', 'seed', localtimestamp(0) where not exists (select 1 from country where country_code = '001');
insert into country_state_t (country_code, state_code, state_name, active, created_by, creation_date)
select '001', 1, 'Punjab', '1', 'seed', localtimestamp(0) where not exists (select 1 from country_state_t where country_code = '001');
insert into country_city_t (country_code, state_code, city_code, city_name, active, created_by, creation_date)
select '001', 1, 1, 'Lahore', '1', 'seed', localtimestamp(0) where not exists (select 1 from country_city_t where country_code = '001');

-- The member's medical questionnaire (question type MEDICAL, as the screen asks api/Checklist/GetChecklist for it):
-- one factor and one question, on plan 13/1301.
insert into pf_risk_profile_factor_t (org_id, factor_id, factor_desc, active, display_order)
select 1, coalesce(max(factor_id), 0) + 1, 'Medical', 'Y', 1 from pf_risk_profile_factor_t
having not exists (select 1 from pf_risk_profile_factor_t where org_id = 1 and factor_desc = 'Medical');
insert into pf_risk_prof_question_setup_t (org_id, question_id, question_desc, question_type, risk_profile_factor_id, active, display_order)
select 1, coalesce(max(q.question_id), 0) + 1, 'Are you in good health and free of any illness or treatment?', 'MEDICAL',
       (select factor_id from pf_risk_profile_factor_t where org_id = 1 and factor_desc = 'Medical'), 'Y', 1
  from pf_risk_prof_question_setup_t q
having not exists (select 1 from pf_risk_prof_question_setup_t where org_id = 1 and question_type = 'MEDICAL');
insert into glas_sub_prod_questions_t (org_id, main_product_code, sub_product_code, question_id, question_type, display_order, created_by, creation_date)
select 1, 13, 1301, question_id, 'MEDICAL', 1, 'seed', localtimestamp(0) from pf_risk_prof_question_setup_t
 where org_id = 1 and question_type = 'MEDICAL'
   and not exists (select 1 from glas_sub_prod_questions_t where org_id = 1 and sub_product_code = 1301 and question_type = 'MEDICAL');
