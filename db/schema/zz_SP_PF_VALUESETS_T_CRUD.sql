-- SP_PF_VALUESETS_T_CRUD: insert, update and list the value sets of PF_VALUESETS_T (risk
-- profile questionnaire answer lists). Caller PFValueSetService, arguments in its order:
--   p_valueset_id, p_valueset_desc, p_active, p_create_user, p_create_date, p_modified_user,
--   p_modified_date, p_crud ('insert' | 'update' | 'select' | 'select_active'), prc (cursor out).
-- insert: a new row with VALUESET_ID = max + 1 (the id the caller sends is 0);
-- update: VALUESET_DESC and ACTIVE of that id;
-- the user and date go to CREATE_USER / CREATE_DATE (insert) and MODIFIED_USER / MODIFIED_DATE
-- (update) where the table has those columns.
-- select: every value set by id; select_active: those with ACTIVE = 'Y'. Read by the caller as
-- the rows of prc (insert and update leave prc unopened).
create or replace procedure public.sp_pf_valuesets_t_crud(
    p_valueset_id   numeric,
    p_valueset_desc varchar,
    p_active        varchar,
    p_create_user   varchar,
    p_create_date   timestamp,
    p_modified_user varchar,
    p_modified_date timestamp,
    p_crud          varchar,
    inout prc       refcursor)
language plpgsql
set search_path = public, pg_catalog
as $$
declare
    v_id numeric;
begin
    case lower(p_crud)
    when 'insert' then
        select coalesce(max(nullif(valueset_id::text, '')::numeric), 0) + 1 into v_id from pf_valuesets_t;
        insert into pf_valuesets_t (valueset_id, valueset_desc, active)
        values (v_id, p_valueset_desc, p_active);
        if zz_has_column('pf_valuesets_t', 'create_user') then
            update pf_valuesets_t set create_user = p_create_user where valueset_id::text = v_id::text;
        end if;
        if zz_has_column('pf_valuesets_t', 'create_date') then
            update pf_valuesets_t set create_date = coalesce(p_create_date, localtimestamp(0)) where valueset_id::text = v_id::text;
        end if;
    when 'update' then
        update pf_valuesets_t
           set valueset_desc = p_valueset_desc, active = p_active
         where valueset_id::text = p_valueset_id::text;
        if zz_has_column('pf_valuesets_t', 'modified_user') then
            update pf_valuesets_t set modified_user = p_modified_user where valueset_id::text = p_valueset_id::text;
        end if;
        if zz_has_column('pf_valuesets_t', 'modified_date') then
            update pf_valuesets_t set modified_date = coalesce(p_modified_date, localtimestamp(0)) where valueset_id::text = p_valueset_id::text;
        end if;
    when 'select' then
        open prc for select * from pf_valuesets_t order by nullif(valueset_id::text, '')::numeric;
    when 'select_active' then
        open prc for select * from pf_valuesets_t where active = 'Y' order by nullif(valueset_id::text, '')::numeric;
    else
        raise exception 'SP_PF_VALUESETS_T_CRUD: unknown operation %', p_crud;
    end case;
end
$$;
