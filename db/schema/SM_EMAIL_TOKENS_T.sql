-- Activation / password-reset / OTP tokens (UserService.CreateNewtoken, ValidateToken, DeleteUnUsedTokens).
create table sm_email_tokens_t (
    token_id          numeric,
    token             varchar,
    userid            numeric,
    token_reason      varchar,
    token_used        varchar,
    creation_date     timestamp(0),
    last_update_date  timestamp(0)
);
