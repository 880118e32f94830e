-- HR_RATING_SCALE_DETAILS_T: every column the code's SQL reads or writes (generated from the SQL in the .cs files;
-- types read from use: dates, arithmetic, literals, bound values and model property types).
-- Used by: CommonParamsService.cs, DBServiceChildRatingDetailsScale.cs, DBServiceChildRatingScale.cs, HCMMobileAppService.cs and 4 more
create table hr_rating_scale_details_t (
    org_id         numeric,
    description    varchar,
    details_id     numeric,
    display_order  numeric,
    name           varchar,
    rating_id      numeric,
    scale_level    varchar,
    created_by        varchar,
    creation_date     timestamp(0),
    last_updated_by   varchar,
    last_update_date  timestamp(0)
);
