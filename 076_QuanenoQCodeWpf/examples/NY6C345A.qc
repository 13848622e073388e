[Option]
ICBody = NY6C345A
Client = Quaneno
