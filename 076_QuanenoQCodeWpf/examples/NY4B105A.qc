[Option]
ICBody = NY4B105A
Client = Quaneno
