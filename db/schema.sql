create table basicinfo (id int primary key, title text, keywords text, discription text);
insert into basicinfo values (1, 'Showcase', 'lamps,chairs', 'Our products');

create table type (id serial primary key, name text, parent_id int);
insert into type (name, parent_id) values ('Lamps', 0), ('Chairs', 0), ('Desk lamps', 1);

create table product (id serial primary key, type int, parent_id int, title text, images text,
  content text, first int, addtime varchar(20));
insert into product (type, parent_id, title, images, content, first, addtime)
  values (1, 0, 'Brass lamp', '', '<p>A lamp of brass.</p>', 1, '2026-12-15');

create table admin (id serial primary key, username text, password text);
insert into admin (username, password) values ('admin', 'admin');
